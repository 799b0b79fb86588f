// Stand-in for Xamarin.Forms.BehaviorsPack (not the real package): EventToCommandBehavior runs its Command
// when the named event of the view it is attached to is raised.
using System;
using System.Reflection;
using System.Windows.Input;

namespace Xamarin.Forms.BehaviorsPack
{
    public class EventToCommandBehavior : Behavior<View>
    {
        public string EventName { get; set; }
        public ICommand Command { get { return Al<ICommand>(); } set { Ata(value); } }
        public object CommandParameter { get { return Al<object>(); } set { Ata(value); } }

        protected override void OnAttachedTo(View bindable)
        {
            var olay = bindable.GetType().GetEvent(EventName);
            var tetikle = GetType().GetMethod(nameof(Tetikle), BindingFlags.Instance | BindingFlags.NonPublic);
            olay.AddEventHandler(bindable, Delegate.CreateDelegate(olay.EventHandlerType, this, tetikle));
        }

        void Tetikle(object sender, EventArgs e)
        {
            var parametre = CommandParameter ?? e;
            if (Command != null && Command.CanExecute(parametre)) Command.Execute(parametre);
        }
    }
}
