namespace Pelrenor.PersonalISOGEN.ISOGENControlPanel.EditProviders.WeldEnclosures
{
    using System;
    using ISOGENControlPanel.Models;
    using Microsoft.Practices.Prism.Mvvm;

    /// <summary>
    /// View model for placing <see cref="ValidValue"/> objects in a grid when adding weld annotations.
    /// </summary>
    public class ValidAttributeName : BindableBase
    {
        /// <summary>
        /// The is visible backing store.
        /// </summary>
        private bool _isVisible;

        /// <summary>
        /// Gets the display name.
        /// </summary>
        public string DisplayName { get; private set; }

        /// <summary>
        /// Gets the value.
        /// </summary>
        public string Value { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ValidAttributeName"/> class.
        /// </summary>
        /// <param name="validValue">The valid value.</param>
        /// <param name="style">The style.</param>
        public ValidAttributeName(ValidValue validValue, IStyleModel style)
        {
            Value = validValue.Value;
            // Only the display name goes through the host attribute map; Value keeps the raw valid
            // value.
            DisplayName = style.ProjectManagerStyle.AttributeMap.GetHostAttribute(validValue.DisplayName);
            // Set through the property so later changes notify; the backing field starts false, so
            // this assignment counts as a change.
            IsVisible = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ValidAttributeName"/> class.
        /// </summary>
        /// <param name="validValue">The valid value.</param>
        public ValidAttributeName(ValidValue validValue)
        {
            Value = validValue.Value;
            DisplayName = validValue.DisplayName;
            IsVisible = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ValidAttributeName"/> class.
        /// </summary>
        public ValidAttributeName()
        {
            // Empty placeholder with no valid value behind it.
            Value = string.Empty;
            DisplayName = string.Empty;
            IsVisible = true;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the instance is visible.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }

            set
            {
                if (_isVisible != value)
                {
                    _isVisible = value;
                    OnPropertyChanged(() => IsVisible);
                }
            }
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents the value of this instance.
        /// </summary>
        /// <returns>A <see cref="System.String" /> that represents the value of this instance.</returns>
        public override string ToString()
        {
            // Shows the raw value, not the display name, wherever no template is bound.
            return Value;
        }
    }
}
