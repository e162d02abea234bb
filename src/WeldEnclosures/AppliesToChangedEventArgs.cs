/*
 * Event data carrying the category that applied before an applies-to change; it does not carry the
 * new value.
 */
using System;

namespace Pelrenor.PersonalISOGEN.ISOGENControlPanel.EditProviders.WeldEnclosures
{
    public class AppliesToChangedEventArgs : EventArgs
    {
        public CategoryTypeEnum OldValue { get; private set; }

        public AppliesToChangedEventArgs(CategoryTypeEnum oldValue)
        {
            OldValue = oldValue;
        }
    }
}
