using MvvmCross.Plugins.Messenger;

namespace BRIRIBEX.WEEDastic.LifeCycleMgmt
{
    /// <summary>
    /// Published when the app is suspended or resumed.
    /// </summary>
    public class LifeCycleChangedMessage : MvxMessage
    {
        public LifeCycleChangedMessage(object sender, LifeCycleAction action) : base(sender)
        {
            Action = action;
        }

        public LifeCycleAction Action { get; private set; }
    }
}
