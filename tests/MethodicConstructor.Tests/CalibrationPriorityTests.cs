using System.Collections.Generic;
using DataAccess.Entities;
using DeviceDriverLib;
using MethodicConstructor.ViewModel.MethodicCompatibility;
using MethodicDescriptionLib;
using Xunit;

namespace MethodicConstructor.Tests
{
    /// <summary>
    /// The rows of the compatibility-group editor: one cell per device channel, in use only where the
    /// mix has a Channel row, whose calibration priority the editor sets.
    /// </summary>
    public class CalibrationPriorityTests
    {
        [Fact]
        public void CellsFollowDeviceChannelsAndChannelRows()
        {
            DeviceModel model = new DeviceModel();
            model.Channels.Add(new DeviceChannel() { Designation = "Fam", Name = "FAM" });
            model.Channels.Add(new DeviceChannel() { Designation = "Hex", Name = "HEX" });
            Channel fam = new Channel() { IdMethodic = 1, MixDesignation = "M1", ChannelDesignation = "Fam", CalibrationPriority = 5 };
            vmMethodicMixCalibrationPriority row = new vmMethodicMixCalibrationPriority(new Methodic(), new ReactionMixDescription() { Designation = "M1" }, new List<Channel>() { fam });

            row.SetDeviceModel(model);

            Assert.Equal(new[] { "Fam", "Hex" }, row.Channels.Keys);
            Assert.True(row.Channels["Fam"].IsUse);
            Assert.Same(fam, row.Channels["Fam"].Channel);
            Assert.False(row.Channels["Hex"].IsUse);
        }
    }
}
