#region Using Statements
using System;
using Common.FiniteStateMachine;

#endregion

namespace FiniteStateMachine
{
    /// <summary>
    /// Metoda wywoływana przy przejściu do nowego stanu w automacie
    /// </summary>
    public delegate void FSMTransitionAction();

     

    /// <summary>
    /// Klasa reprezentująca przejścia pomiędzy stanami automatu
    /// </summary>
    public class FSMTransition
    {
        private string name;
        private bool isUserAction;
        private FSMState outputState;
        private FSMTransitionAction transitionAction;
        private FSMConditions transitionProperties;
        public string Name { get { return name; } }
        public bool IsUserAction { get { return isUserAction; } }
        public FSMConditions TransitionConditions
        {
            get { return this.transitionProperties; }
        }

        /// <summary>
        /// Starts with an empty condition set, so unless one is passed in, the transition carries
        /// no conditions.
        /// </summary>
        public FSMTransition(String ConditionName, FSMState OutputState, FSMTransitionAction Action, bool IsUserAction)
        {
            this.outputState = OutputState;
            this.name = ConditionName;
            this.transitionAction = Action;
            this.isUserAction = IsUserAction;
            this.transitionProperties = new FSMConditions();
        }

        public FSMTransition(String ConditionName, FSMState OutputState, FSMTransitionAction Action, bool IsUserAction, FSMConditions TransitionProperties)
            :this(ConditionName, OutputState, Action, IsUserAction)
        {
            // Replaces the empty set made by the chained constructor; passing null leaves the
            // transition with no condition set at all.
            this.transitionProperties = TransitionProperties;
        }
        /// <summary>
        /// Akcja automatu wykonywana podczas przejścia miedzy stanami automatu.
        /// </summary>
        public FSMTransitionAction TransitionAction { get { return transitionAction; } set { transitionAction = value; } }

        /// <summary>
        /// Przejście w nowy stan odbywa się poprzez wykonania akcji transitionAction (o ile nie jest ona null)
        /// a następnie zwrócenie wskaźnika do nastepnego stanu
        /// </summary>
        /// <returns>Wskaźnik do nowego stanu</returns>
        internal FSMState Traverse()
        {
            // The action runs before the new state is returned, so it still runs while the machine
            // is in the old state.
            if (transitionAction != null)
                transitionAction();
            return outputState;
        }
    }
}
