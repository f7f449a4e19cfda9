/*
 * Runs a named finite-state machine whose states sit in a Hashtable keyed by name. Each FSMState
 * holds its outgoing FSMTransitions. Callers add states first, then transitions between existing
 * names, then SetStartState; Traverse then moves the current state along the current state's
 * transition with the given name. Integer FSMVariables are kept alongside, with per-variable
 * locking, and Reset restores them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common.FiniteStateMachine;

namespace FiniteStateMachine
{
	/// <summary>
	/// Named integer whose writes are silently ignored while locked.
	/// </summary>
	public class FSMVariable
	{
        string name;
        int value;
        int initialValue;
        bool locked;

        public FSMVariable(String name, int initialValue)
		{
			this.name = name;
			this.value = initialValue;
			this.initialValue = initialValue;
        }

        public bool IsLocked 
        {
			get { return locked; }
        }

        public string Name
        {
			get { return name; }
        }

        public int Value 
        {
			get { return value; }
			set
			{
				if (!locked)
                {
					this.value = value;
                }
			}
        }

        public void Lock()
        {
			this.locked = true;
        }

        public void Unlock()
        {
			this.locked = false;
        }

        /// <summary>
        /// Restores the constructor value and clears the lock.
        /// </summary>
        public void Reset()
        {
			value = initialValue;
			locked = false;
        }
    }

	public class FSMclass
	{
		FSMState currentState;
		List<FSMVariable> variables;
		string name;
		/// <summary>
		/// Maps state name to FSMState. A missing key yields null, which the methods turn into
		/// exceptions.
		/// </summary>
		Hashtable states;

		/// <summary>
		/// Resets only the variables; the current state stays where it is.
		/// </summary>
		public void Reset()
		{
			foreach (FSMVariable fsm in variables)
			{
				fsm.Reset();
			}
		}

		public void AddVariable(FSMVariable variable)
		{
			variables.Add(variable);
		}

		public FSMState CurrentState
		{
			get { return currentState; }
		}

        public FSMCondition StateTransitionProperty(string name)
        {
            foreach (var condition in this.CurrentState.Actions)
            {
            }
            return null;
        }

	    public string Name
	    {
			get { return name; }
	    }

		public FSMclass(String MachineName)
		{
             name = MachineName;
             states = new Hashtable();
			 variables = new List<FSMVariable>();
        }

		/// <summary>
		/// Needs the state to be added first; an unknown name throws.
		/// </summary>
		public void SetStartState(String StateName)
		{
			currentState = (FSMState)states[StateName];
			if (currentState == null)
            {
				Exception e = new Exception("State specified doesn't exist in the machine!");
				throw (e);
            }
		}

        /// <summary>
        /// The destination is checked before the source, so if both are missing the destination
        /// message is raised. Duplicate transition names are not rejected.
        /// </summary>
        public void AddTransition(String FromState, String ToState,
			String ConditionName, FSMTransitionAction TransitionAction, bool IsUserAction)
		{
			FSMState sfrom = (FSMState)states[FromState];
			FSMState sto = (FSMState)states[ToState]; 
			if (sto == null)
			{
				Exception e = new Exception("Destination state doesn't exist in the machine!");
				throw (e);
			}
			if (sfrom == null)
			{
				Exception e = new Exception("Source state doesn't exist in the machine!");
				throw (e);
			}
            sfrom.AddOutput(new FSMTransition(ConditionName, sto, TransitionAction, IsUserAction));
        }

        /// <summary>
        /// Same checks as the overload above, and also attaches the given FSMConditions to the
        /// transition.
        /// </summary>
        public void AddTransition(String FromState, String ToState,
			String ConditionName, FSMTransitionAction TransitionAction, bool IsUserAction, FSMConditions TransitionProperties)
        {
			FSMState sfrom = (FSMState)states[FromState];
			FSMState sto = (FSMState)states[ToState]; 
			if (sto == null)
            {
				Exception e = new Exception("Destination state doesn't exist in the machine!");
				throw (e);
            }
			if (sfrom == null)
            {
				Exception e = new Exception("Source state doesn't exist in the machine!");
				throw (e);
            }
            sfrom.AddOutput(new FSMTransition(ConditionName, sto, TransitionAction, IsUserAction, TransitionProperties));
        }

        /// <summary>
        /// Removes only the first transition with that name and throws if the state has none.
        /// </summary>
        public void RemoveTransition(String State, String Condition)
        {
			FSMState s = (FSMState)states[State];

			if (s == null)
            {
				Exception e = new Exception("State doesn't exist in the machine!");
				throw (e);
            }
			
			FSMTransition a = null;
			
			foreach (FSMTransition t in s.Actions)
			{
				if (t.Name == Condition)
				{
					a = t;
					break;
				}
			}

			if (a == null)
			{
				Exception e = new Exception("You cannot " + Condition + "when" + Name + " is " + s.Name);
				throw (e);
			}
			s.RemoveOutput(a);
        }

		public void Traverse(FSMTransition Action)
		//The new current state is determined and is set as current state.
		{
			if (currentState == null)
			{
				Exception e = new Exception("Current state not set!");
				throw (e);
			}

			FSMTransition a = null;
		
			// The loop does not break, so with duplicate names the last match wins, unlike
			// RemoveTransition, which takes the first.
			foreach (FSMTransition t in currentState.Actions)
            {
				// Matching is by name only, so the argument need not belong to this state; the
				// state's own transition is the one followed.
				if (Action.Name == t.Name)
                {
					a = t;
                }
            }

			if (a == null)
			{
				Exception e = new Exception("You cannot " + Action.Name + "when " + Name + " is " + currentState.Name);
				throw (e);
			}

			// The state comes from the current state's own transition of that name.
			currentState = a.Traverse();
		}

		public void Traverse(String Action)
		//The new current state is determined and is set as current state.
		{
			if (currentState == null)
			{
				Exception e = new Exception("Current state not set!");
				throw (e);
			}

			FSMTransition a = null;

            foreach (FSMTransition t in currentState.Actions)
            { 
				// Finds a transition here, and Traverse(a) then searches the same list again by
				// name.
				if (t.Name.Equals(Action)) 
                {
					a = t;
                }
            }
			if (a == null)
			{
				Exception e = new Exception("You cannot " + Action + "when " + Name + " is " + currentState.Name);
				throw (e);
			}
			Traverse(a);
		}

		/// <summary>
		/// Hashtable.Add throws if a state with that name already exists.
		/// </summary>
		public void AddState(String stateName)
		{
			states.Add(stateName, new FSMState(stateName));
		}

		/// <summary>
		/// Linear search by name; returns the first match, or null when none matches.
		/// </summary>
		public FSMVariable GetVariable(string name)
		{
			foreach (var item in variables)
			{
				if (item.Name == name)
				{
					return item;
				}
			}
			return null;
		}
	}
}
