/*
 * Keeps one shared set of sound effects, created on the first Get call and returned by every later
 * call. LoadContent must run with a ContentManager before the Play methods that use the effects it
 * loads. Looping sounds are started per caller object and stored in one dictionary keyed by that
 * caller, so the same object must later be passed to stop them.
 */
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

namespace Common
{
    public class Sounds
    {
        private SoundEffect button;

        private SoundEffect processMachineThrow;

        private SoundEffect processMachineWorking;

        private SoundEffect newBuilding;

        private SoundEffect watering;

        private SoundEffect bell;

        private SoundEffect error;
        
        private SoundEffect shot;
        
        private SoundEffect music;

        private SoundEffect blow;
        
        private SoundEffect[] cow;

        /// <summary>
        /// Holds at most one looping instance per caller, shared by the music and machine loops.
        /// Dictionary.Add throws if that caller already has a loop running.
        /// </summary>
        private System.Collections.Generic.Dictionary<object, SoundEffectInstance> loops;

        private static Sounds instance;

        /// <summary>
        /// The constructor is private, so Get is the only way to obtain the object.
        /// </summary>
        private Sounds()
        {
            this.loops = new System.Collections.Generic.Dictionary<object, SoundEffectInstance>();
            // Three slots, matching random.Next(0, 3), which returns 0, 1 or 2.
            this.cow = new SoundEffect[3];
        }

        public static Sounds Get()
        {
            if (instance == null)
            {
                instance = new Sounds();
            }

            return instance;
        }

        public void LoadContent(ContentManager content)
        {
            this.button = content.Load<SoundEffect>("Sounds/button");
            error = content.Load<SoundEffect>("Sounds/error");
            music = content.Load<SoundEffect>("Sounds/music");
            shot = content.Load<SoundEffect>("Sounds/shot_sound");
            blow = content.Load<SoundEffect>("Sounds/blow");
        }

        /// <summary>
        /// SoundEffect.Play starts an unmanaged one-shot playback; overlapping calls play
        /// concurrently.
        /// </summary>
        public void PlayButton()
        {
            this.button.Play();
        }

        public void StartPlayProcessMachineWorking(object caller)
        {
            // A separate instance is needed so the loop can later be stopped on its own.
            SoundEffectInstance instance = this.processMachineWorking.CreateInstance();
            instance.IsLooped = true;
            instance.Play();
            this.loops.Add(caller, instance);
        }

        /// <summary>
        /// A caller with no running loop is ignored. Since both loop kinds share the dictionary,
        /// this also stops a music loop owned by the same caller.
        /// </summary>
        public void StopProcessMachineWorking(object caller)
        {
            SoundEffectInstance instance;
            if (this.loops.TryGetValue(caller, out instance))
            {
                instance.Stop();
                this.loops.Remove(caller);
            }
        }

        public void PlayMachineThrow()
        {
            this.processMachineThrow.Play();
        }

        public void PlayBell()
        {
            this.bell.Play();
        }

        public void PlayNewBuilding()
        {
            this.newBuilding.Play();
        }

        public void PlayError()
        {
            this.error.Play();
        }

        public void PlayCow()
        {
            var random = new System.Random();
            this.cow[random.Next(0, 3)].Play();
        }

        public void StartMusic(object caller)
        {
            SoundEffectInstance instance = this.music.CreateInstance();
            instance.IsLooped = true;
            instance.Play();
            // The volume is set after Play and applies to the already playing instance.
            instance.Volume = 0.7f;
            this.loops.Add(caller, instance);
        }

        public void StopMusic(object caller)
        {
            SoundEffectInstance instance;
            // Behaves exactly like StopProcessMachineWorking, because the key is the caller, not
            // the sound.
            if (this.loops.TryGetValue(caller, out instance))
            {
                instance.Stop();
                this.loops.Remove(caller);
            }
        }

        public void PlayShot()
        {
            this.shot.Play();
        }

        public void PlayBlow()
        {
            this.blow.Play();
        }
    }
}
