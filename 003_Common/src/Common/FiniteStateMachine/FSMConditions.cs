/*
 * Holds a list of FSMCondition objects, and StateReadyToChange reports true only when every added
 * condition is met. An empty set counts as ready, and the loop stops at the first unmet condition.
 */
using System.Collections.Generic;

namespace Common.FiniteStateMachine
{
    public class FSMConditions
    {
        private List<FSMCondition> conditions;

        public FSMConditions()
        {
            conditions = new List<FSMCondition>();
        }

        public void AddCondition(FSMCondition condition)
        {
            conditions.Add(condition);
        }

        public bool StateReadyToChange
        {
            get
            {
                foreach (var condition in conditions)
                {
                    if (!condition.ConditionMet)
                        return false;
                }
                return true;
            }
        }
    }
}
