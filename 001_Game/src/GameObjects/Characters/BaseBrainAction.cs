/*
 * Base for timed brain actions. The constructor starts a Timer whose callback sets a flag. Each
 * Action call advances the timer and, once the flag is set, reports the finish through
 * onActionFinished a single time and clears the flag.
 */
using System;
using NorriVio;

namespace Game.GameObjects.Characters
{
    class BaseBrainAction : IBrainAction
    {
        private Timer _actionTime;
        private bool _actionFinished = false;
        protected float _phaseDuration;
        public BaseBrainAction(TimeSpan actionTime)
        {
            _actionTime = new Timer(actionTime, ActionFinished);
            _actionTime.Enable();
            // Phase length in seconds; 100 ms gives 0.1.
            this._phaseDuration = (float)actionTime.TotalMilliseconds / 1000.0f;
        }

        public virtual void Action(IBody body, Microsoft.Xna.Framework.GameTime t, BrainActionFinishedHandler onActionFinished)
        {          
            _actionTime.Update(t);
            if (_actionFinished)
            {
                onActionFinished(this, body);
                _actionFinished = false;
            }
        }

        void ActionFinished()
        {
            _actionFinished = true;
        }
    }
}
