// Stand-in for Lunar Console's CAction (LunarConsolePluginInternal): a named console action that runs its callback.
using System;

namespace LunarConsolePluginInternal
{
    public class CAction
    {
        private readonly Delegate callback;

        public CAction(int id, string name, Delegate callback)
        {
            Id = id;
            Name = name;
            this.callback = callback;
        }

        public int Id { get; private set; }
        public string Name { get; private set; }

        public void Execute()
        {
            if (callback != null)
            {
                callback.DynamicInvoke();
            }
        }
    }
}
