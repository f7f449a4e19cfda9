/*
 * Runs a small state machine of named actions for a body. Subclasses register actions by name and
 * set CurrentBrainAction in their constructors. Action then forwards each frame to the current
 * action and hands it SetNextAction as the callback for when it finishes. That callback asks the
 * subclass's SelectNextState for the next name.
 */
using System;
using Microsoft.Xna.Framework;
using System.Collections.Generic;

namespace Game.GameObjects.Characters
{
    /// <summary>
    /// Mózg to obiekt planujący podjęcie akcji przez ciało.
    /// </summary>
    abstract class BaseBrain : IBrain
    {
        /// <summary>
        /// Names must be registered here before CurrentBrainAction can point at them.
        /// </summary>
        private Dictionary<string, IBrainAction> _actions;

        private string _currentBrainActionName;
        private IBrainAction _currentBrainAction;

        protected IBody TargetBody { get; set; }

        public BaseBrain()
        {
            _actions = new Dictionary<string, IBrainAction>();
        }

        public virtual void Update(GameTime t)
        {
        }

        protected string CurrentBrainAction
        {
            get
            {
                return _currentBrainActionName;
            }
            set
            {
                // The lookup runs before the name is stored, so an unknown name throws
                // KeyNotFoundException and leaves the current state unchanged.
                _currentBrainAction = _actions[value];
                _currentBrainActionName = value;
            }
        }

        protected void AddAction(string name, IBrainAction action)
        {
            if (_actions.ContainsKey(name))
            {
                _actions[name] = action;
            }
            else
            {
                _actions.Add(name, action);
            }
        }

        /// <summary>
        /// Unlike AddAction, an unknown name is ignored, so this can only swap an action that is
        /// already registered.
        /// </summary>
        protected void SetAction(string name, IBrainAction action)
        {
            if (_actions.ContainsKey(name))
            {
                _actions[name] = action;
            }
        }

        protected IBrainAction GetAction(string name)
        {
            return _actions[name];
        }

        protected void RemoveAllActions()
        {
            _actions.Clear();
        }

        private void SetNextAction(object sender, object e)
        {
            // The finished action's argument is expected to be the body; any other object makes
            // this cast throw.
            var body = (IBody)e;
            CurrentBrainAction = SelectNextState(body);
            _currentBrainAction = _actions[CurrentBrainAction];
        }

        protected abstract string SelectNextState(IBody body);

        public virtual void Action(IBody bodyA, IBody bodyB, GameTime gameTime)
        {
            // This throws if no CurrentBrainAction was ever set, because _currentBrainAction is
            // still null; bodyB is not passed on at this level.
            _currentBrainAction.Action(bodyA, gameTime, SetNextAction);
        }
    }
}
