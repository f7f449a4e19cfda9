/*
 * Compares an FSMVariable's current Value with a fixed integer threshold using one of five
 * operators. ConditionMet re-reads the variable on every access, so the result follows later
 * changes to it.
 */
using System;
using FiniteStateMachine;

namespace Common.FiniteStateMachine
{
    public enum ConditionComparasionMethod
    {
        EQUAL,
        LESS_OR_EQUAL,
        LESS,
        GREATER_OR_EQUAL,
        GREATER
    }

    public class FSMCondition
    {
        private FSMVariable variable;
        private ConditionComparasionMethod method;
        private int treshold;

        public FSMCondition(FSMVariable FSMvariable, ConditionComparasionMethod comparasionMethod, int treshold)
        {
            this.treshold = treshold;
            this.variable = FSMvariable;
            this.method = comparasionMethod;
        }

        /// <summary>
        /// With threshold 10 and Value 10, EQUAL, LESS_OR_EQUAL and GREATER_OR_EQUAL are true,
        /// while LESS and GREATER are false.
        /// </summary>
        public bool ConditionMet
        {
            get
            {
                switch (method)
                {
                    case ConditionComparasionMethod.EQUAL:
                        return variable.Value == treshold;
                    case ConditionComparasionMethod.GREATER:
                        return variable.Value > treshold;
                    case ConditionComparasionMethod.GREATER_OR_EQUAL:
                        return variable.Value >= treshold;
                    case ConditionComparasionMethod.LESS:
                        return variable.Value < treshold;
                    case ConditionComparasionMethod.LESS_OR_EQUAL:
                        return variable.Value <= treshold;
                    // Reached only for a method value outside the five named members, such as an
                    // integer cast to the enum.
                    default:
                        throw new Exception("Nie ma czegoś takiego!");
                }
            }
        }

    }
}
