/*
 * A frame that wraps an action, logging each execution to Analytics and then running it.
 */
using System;

namespace SolmeTix
{
    public class CommandFrame : Frame, ICommandFrame
    {
        Action _execute = EmptyAction;
        public Action Execute
        {
            get => _execute;
            // Null is replaced with EmptyAction, so the interface Execute can always invoke it.
            set => _execute = value ?? EmptyAction;
        }

        void ICommandFrame.Execute()
        {
            Analytics.LogFrameExecute(this, null);
            _execute();
        }

        public override string ToString() => $"[CommandFrame: Execute={Execute}, State={State}]";
    }
}
