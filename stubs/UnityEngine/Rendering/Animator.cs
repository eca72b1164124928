// Stand-in for UnityEngine's Animator: no animation runs; the triggers set are kept until something reads them.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly List<string> triggers = new List<string>();

        public void SetTrigger(string name)
        {
            if (!triggers.Contains(name))
            {
                triggers.Add(name);
            }
        }
    }
}
