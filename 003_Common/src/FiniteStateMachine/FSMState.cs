/*
 * A named state keeping its outgoing transitions in insertion order. Actions exposes the live
 * list, not a copy, so later AddOutput or RemoveOutput calls show through it, and RemoveOutput
 * drops only the first equal entry.
 */
using System.Collections.Generic;

namespace FiniteStateMachine
{
	public class FSMState
    {
	    private List<FSMTransition> conditions;
	    private string name;

        public string Name
        {
            get { return name; }
        }

        public FSMState(string Name)
		{
			this.name = Name;
			this.conditions = new List<FSMTransition>();
		}

        public void AddOutput(FSMTransition Condition)
		{
			conditions.Add(Condition);
        }

        public void RemoveOutput(FSMTransition Condition)
        {
        	this.conditions.Remove(Condition);
        }

        public ICollection<FSMTransition> Actions
        {
			get { return conditions; }
        }
    }
}
