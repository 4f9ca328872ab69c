/*
 * Makes a whole Grid act as a button. The constructor adds one tap gesture recognizer, which runs
 * the bound Command with CommandParameter. Tapped is set to true just before the command runs and
 * back to false just after, so bindings or triggers on Tapped can react to each tap.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace Belletor.App.Controls
{
    /// <summary>
    /// Grid that runs its Command when tapped; Tapped tells whether a tap is in progress.
    /// </summary>
    public class TapAnimationGrid : Grid
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(TapAnimationGrid), null);
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(TapAnimationGrid), null);
        /// <summary>
        /// TwoWay by default, so a view-model property bound to Tapped receives both changes
        /// without a mode being set in XAML.
        /// </summary>
        public static readonly BindableProperty TappedProperty = BindableProperty.Create(nameof(Tapped), typeof(bool), typeof(TapAnimationGrid), false, BindingMode.TwoWay);

        public TapAnimationGrid()
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += (sender, e) =>
            {
                Tapped = true;
                // A null Command, or one whose CanExecute is false, is skipped, but Tapped still
                // goes true and back to false.
                if (Command?.CanExecute(CommandParameter) == true)
                {
                    Command.Execute(CommandParameter);
                }
                Tapped = false;
            };
            GestureRecognizers.Add(tap);
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        public bool Tapped
        {
            get { return (bool)GetValue(TappedProperty); }
            set { SetValue(TappedProperty, value); }
        }
    }
}
