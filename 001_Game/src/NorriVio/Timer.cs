/*
 * Runs a callback after a set span of game time. It starts disabled, so Enable must be called
 * before Update counts anything.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace NorriVio
{
    public class Timer
    {
        private OnAlarmAction _onAlarmAction;
        private TimeSpan _alarmTime;
        private TimeSpan _elapsedTime;

        private bool _enabled;

        public void Enable()
        {
            _enabled = true;
        }

        public void Disable()
        {
            _enabled = false;
        }

        public Timer( TimeSpan alarmTime, OnAlarmAction onAlarmAction )
        {
            _elapsedTime = TimeSpan.Zero;
            _alarmTime = alarmTime;
            _onAlarmAction = onAlarmAction;
        }

        public void Update( GameTime t )
        {
            if( !_enabled ) return;

            _elapsedTime += t.ElapsedGameTime;

            // Fires only when elapsed time strictly exceeds the alarm, once per whole period; with
            // a 1 s alarm and 2.5 s elapsed it fires twice, then resets to zero and drops the 0.5
            // s remainder.
            if( _elapsedTime > _alarmTime )
            {
                int count = (int)( _elapsedTime.TotalSeconds / _alarmTime.TotalSeconds );
                for( int i = 0; i < count; i++ )
                {
                    // Rechecked before each call, so an action that calls Disable stops the rest
                    // of this burst.
                    if( _enabled ) _onAlarmAction();
                }
                _elapsedTime = TimeSpan.Zero;
            }
        }
    }
}
