/*
 * Makes any View act as a button. A single TapGestureRecognizer is created with the behavior,
 * subscribed once in the constructor, added to the view on attach and removed on detach. A tap
 * first awaits the chosen animation. Only then does it run the bound Command, and only if
 * CanExecute allows it for CommandParameter. Command, CommandParameter and AnimationType are
 * bindable properties, and AnimationType defaults to Fade.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Renrotix.Nucleo.Utilidades.Behavior
{
    /// <summary>
    /// Hace que una vista se comporte como un botón: al tocarla reproduce la animación indicada y
    /// ejecuta el comando con su parámetro, si puede ejecutarse.
    /// </summary>
    public class ViewTappedButtonBehavior : BehaviorBase<View>
    {
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(ViewTappedButtonBehavior));

        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(ViewTappedButtonBehavior));

        public static readonly BindableProperty AnimationTypeProperty =
            BindableProperty.Create(nameof(AnimationType), typeof(AnimationType), typeof(ViewTappedButtonBehavior), AnimationType.Fade);

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        public AnimationType AnimationType
        {
            get => (AnimationType)GetValue(AnimationTypeProperty);
            set => SetValue(AnimationTypeProperty, value);
        }

        /// <summary>
        /// One recognizer per behavior instance; the tapped view reaches the handler as the sender.
        /// </summary>
        private readonly TapGestureRecognizer gestoToque = new TapGestureRecognizer();

        public ViewTappedButtonBehavior()
        {
            gestoToque.Tapped += Vista_Tapped;
        }

        protected override void OnAttachedTo(View bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.GestureRecognizers.Add(gestoToque);
        }

        protected override void OnDetachingFrom(View bindable)
        {
            bindable.GestureRecognizers.Remove(gestoToque);
            base.OnDetachingFrom(bindable);
        }

        /// <summary>
        /// The command runs only after the animation task completes, so the view finishes animating
        /// before anything navigates or changes.
        /// </summary>
        private async void Vista_Tapped(object sender, System.EventArgs e)
        {
            // The cast relies on Xamarin.Forms raising Tapped with the view that holds the
            // recognizer as sender.
            await Animar((View)sender, e);

            if (Command != null && Command.CanExecute(CommandParameter))
            {
                Command.Execute(CommandParameter);
            }
        }

        private Task Animar(View vista, System.EventArgs e)
        {
            switch (AnimationType)
            {
                case AnimationType.Fade: return UtilidadesVista.ChangeOpacyToAnimation(vista, e);
                case AnimationType.Scale: return UtilidadesVista.ButtonZoomToAnimation(vista, e);
                // A full turn relative to the current rotation.
                case AnimationType.Rotate: return vista.RelRotateTo(360);
                // Adds 180 to the current angle: the first tap goes 0→180, the next 180→360, and
                // so on.
                case AnimationType.FlipHorizontal: return vista.RotateYTo(vista.RotationY + 180);
                case AnimationType.FlipVertical: return vista.RotateXTo(vista.RotationX + 180);
                // Moves 10 units right over 100 ms, then back over 100 ms. ContinueWith's task
                // completes once the return move has started, so the command runs while the view
                // slides back.
                case AnimationType.Shake: return vista.TranslateTo(10, 0, 100).ContinueWith(_ => vista.TranslateTo(0, 0, 100));
                // Any other value skips the animation and runs the command at once.
                default: return Task.CompletedTask;
            }
        }
    }
}
