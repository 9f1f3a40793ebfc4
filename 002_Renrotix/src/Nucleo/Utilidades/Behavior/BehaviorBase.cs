using System;
using Xamarin.Forms;

namespace Renrotix.Nucleo.Utilidades.Behavior
{
    /// <summary>
    /// Clase base para los comportamientos inyectables a controles de la interfaz.
    /// </summary>
    public class BehaviorBase<T> : Behavior<T> where T : BindableObject
    {
        /// <summary>
        /// Control al cual se le asignó el comportamiento.
        /// </summary>
        public T AssociatedObject { get; private set; }

        /// <summary>
        /// Método invocado al inyectar el comportamiento a un control.
        /// </summary>
        /// <param name="bindable">Control en el cual se inyecta el comportamiento.</param>
        protected override void OnAttachedTo(T bindable)
        {
            base.OnAttachedTo(bindable);
            AssociatedObject = bindable;

            // Skipping a null context keeps whatever context the behaviour already had, so
            // bindings on the behaviour resolve at once only when the control already has one.
            if (bindable.BindingContext != null)
                BindingContext = bindable.BindingContext;

            // This subscription keeps the behaviour's context following the control's. It must be
            // removed on detach, or the control keeps calling into this behaviour.
            bindable.BindingContextChanged += OnBindingContextChanged;
        }

        /// <summary>
        /// Método invocado al desvincular el comportamiento de un control.
        /// </summary>
        /// <param name="bindable">Control del cual se quita el comportamiento.</param>
        protected override void OnDetachingFrom(T bindable)
        {
            base.OnDetachingFrom(bindable);
            bindable.BindingContextChanged -= OnBindingContextChanged;
            // Cleared only after unsubscribing, because the handler reads AssociatedObject and
            // would throw on null if it still ran.
            AssociatedObject = null;
        }

        /// <summary>
        /// Método invocado cuando el contexto de enlace del control cambia.
        /// </summary>
        /// <param name="sender">Objeto que invoca el evento.</param>
        /// <param name="e">EventArgs del evento.</param>
        void OnBindingContextChanged(object sender, EventArgs e)
        {
            OnBindingContextChanged();
        }

        /// <summary>
        /// Método invocado cuando el contexto de enlace del control cambia.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Unlike attach, a null context is copied here too, so clearing the control's context
            // also clears the behaviour's.
            BindingContext = AssociatedObject.BindingContext;
        }
    }
}
