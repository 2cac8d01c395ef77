using System.Windows.Input;

using Prism.Mvvm;

namespace DradaLio.Models
{
    /// <summary>
    /// A row of the profile and contact lists. Bindable, because its text and enabled state change
    /// after the row is shown.
    /// </summary>
    public class ButtonModel : BindableBase
    {
        private string _name;
        private string _description;
        private string _icon;
        private string _accessibilityHelpText;
        private ICommand _command;
        private bool _isEnabled = true;
        private bool _isVisible = true;
        private bool _isSeparatorVisible = true;
        private bool _isDestructiveOperation;

        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        public string Description
        {
            get => _description;
            set => SetProperty(ref _description, value);
        }

        /// <summary>
        /// A FontAwesome glyph; null or empty shows no icon.
        /// </summary>
        public string Icon
        {
            get => _icon;
            set
            {
                SetProperty(ref _icon, value);
                RaisePropertyChanged(nameof(HasIcon));
            }
        }

        public bool HasIcon => !string.IsNullOrEmpty(Icon);

        public string AccessibilityHelpText
        {
            get => _accessibilityHelpText;
            set => SetProperty(ref _accessibilityHelpText, value);
        }

        public ICommand Command
        {
            get => _command;
            set => SetProperty(ref _command, value);
        }

        public bool IsEnabled
        {
            get => _isEnabled;
            set => SetProperty(ref _isEnabled, value);
        }

        public bool IsVisible
        {
            get => _isVisible;
            set => SetProperty(ref _isVisible, value);
        }

        public bool IsSeparatorVisible
        {
            get => _isSeparatorVisible;
            set => SetProperty(ref _isSeparatorVisible, value);
        }

        /// <summary>
        /// Shown in the warning style, for resets and the like.
        /// </summary>
        public bool IsDestructiveOperation
        {
            get => _isDestructiveOperation;
            set => SetProperty(ref _isDestructiveOperation, value);
        }
    }
}
