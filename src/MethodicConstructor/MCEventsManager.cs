/*
 * Lets one part of the UI announce that a kind of data changed, so that others subscribed to the
 * matching event can react. Each Send method raises its event with the given sender and empty
 * arguments.
 */
using System;

namespace MethodicConstructor
{
    /// <summary>
    /// Оповещение открытых рабочих областей об изменении данных
    /// </summary>
    public class MCEventsManager
    {
        public event EventHandler MethodicsChanged;
        public event EventHandler MethodicGroupsChanged;
        public event EventHandler MethodicCmptGroupsChanged;
        public event EventHandler AnalisysTemplatesChanged;
        public event EventHandler FilterFunctionsChanged;
        public event EventHandler EnumerableValuesChanged;

        public void SendMethodicsChanged(object sender)
        {
            Raise(MethodicsChanged, sender);
        }

        public void SendMethodicGroupsChanged(object sender)
        {
            Raise(MethodicGroupsChanged, sender);
        }

        public void SendMethodicCmptGroupsChanged(object sender)
        {
            Raise(MethodicCmptGroupsChanged, sender);
        }

        public void SendAnalisysTemplatesChanged(object sender)
        {
            Raise(AnalisysTemplatesChanged, sender);
        }

        public void SendFilterFunctionsChanged(object sender)
        {
            Raise(FilterFunctionsChanged, sender);
        }

        public void SendEnumerableValuesChanged(object sender)
        {
            Raise(EnumerableValuesChanged, sender);
        }

        /// <summary>
        /// The delegate is read once into this parameter, so the null check and the call see the
        /// same value. With no subscribers nothing happens. Handlers run in order on the caller's
        /// thread, and an exception from one stops the rest.
        /// </summary>
        private static void Raise(EventHandler handler, object sender)
        {
            if (handler != null)
            {
                handler(sender, EventArgs.Empty);
            }
        }
    }
}
