/*
 * The base of a debug tool: a named action that the debug panel shows as a button. It keeps the
 * panel's view controller so the tool can ask for input through its popups.
 */
namespace BeastBreaker.DebugTools
{
    public abstract class DebugTool
    {
        protected readonly DebugToolViewController viewController;

        protected DebugTool(DebugToolViewController viewController)
        {
            this.viewController = viewController;
        }

        public abstract string name { get; }
        public abstract bool isToggle { get; }

        public abstract void Execute();
    }
}
