using System.Collections.ObjectModel;
using DataAccess.Entities;
using MethodicConstructor.ViewModel;
using MethodicDescriptionLib;
using Xunit;

namespace MethodicConstructor.Tests
{
    /// <summary>
    /// Selectors of a test's available values share one pool: a value chosen in one is offered by no other.
    /// </summary>
    public class AvailableValueTests
    {
        private readonly EnumerableValue positive = new EnumerableValue { Id = 1, Designation = "pos", Value1 = "Положительный", Value2 = "Positive" };
        private readonly EnumerableValue negative = new EnumerableValue { Id = 2, Designation = "neg", Value1 = "Отрицательный", Value2 = "Negative" };
        private readonly EnumerableValue invalid = new EnumerableValue { Id = 3, Designation = "inv", Value1 = "Недостоверный", Value2 = "Invalid" };

        private ObservableCollection<EnumerableValue> Pool()
        {
            return new ObservableCollection<EnumerableValue> { positive, negative, invalid };
        }

        [Fact]
        public void ChosenValueLeavesOtherSelectorsAndComesBackWhenReleased()
        {
            var pool = Pool();
            var first = new vmAvailableValue(null, pool);
            var second = new vmAvailableValue(null, pool);

            first.SelectedValue = positive;
            Assert.DoesNotContain(positive, second.EnumerableValues);
            Assert.Contains(positive, first.EnumerableValues);

            first.SelectedValue = negative;
            Assert.Contains(positive, second.EnumerableValues);
            Assert.DoesNotContain(negative, second.EnumerableValues);
            Assert.Equal(negative.Id, first.SelectedValueDescription.Id);
            Assert.Equal("Отрицательный", first.SelectedValueDescription.Value1);

            first.SelectedValue = null;
            Assert.Equal(3, second.EnumerableValues.Count);
            Assert.Contains(negative, second.EnumerableValues);
        }

        [Fact]
        public void SelectorOfStoredValueTakesItFromPoolUntilDescriptionCleared()
        {
            var pool = Pool();
            var stored = new vmAvailableValue(new EnumerableValueDescription { Id = negative.Id, Designation = "neg", Value1 = "Отрицательный", Value2 = "Negative" }, pool);
            var added = new vmAvailableValue(null, pool);

            Assert.Same(negative, stored.SelectedValue);
            Assert.DoesNotContain(negative, added.EnumerableValues);

            stored.SelectedValueDescription = new EnumerableValueDescription();
            Assert.Null(stored.SelectedValue);
            Assert.Contains(negative, added.EnumerableValues);
        }
    }
}
