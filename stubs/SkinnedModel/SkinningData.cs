// Stand-in for the skinned-model sample library that XNA games linked: the skeleton and clips of
// an animated model, written from this game's callers.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace SkinnedModel
{
    public class SkinningData
    {
        public SkinningData(Dictionary<string, AnimationClip> animationClips, List<Matrix> bindPose,
            List<Matrix> inverseBindPose, List<int> skeletonHierarchy)
        {
            AnimationClips = animationClips;
            BindPose = bindPose;
            InverseBindPose = inverseBindPose;
            SkeletonHierarchy = skeletonHierarchy;
        }

        public Dictionary<string, AnimationClip> AnimationClips { get; private set; }

        /// <summary>
        /// Each bone's transform relative to its parent when no clip moves it.
        /// </summary>
        public List<Matrix> BindPose { get; private set; }

        public List<Matrix> InverseBindPose { get; private set; }

        /// <summary>
        /// Parent index of each bone, -1 for the root; a parent always comes before its children.
        /// </summary>
        public List<int> SkeletonHierarchy { get; private set; }
    }

    /// <summary>
    /// Keyframes of one animation, sorted by time.
    /// </summary>
    public class AnimationClip
    {
        public AnimationClip(TimeSpan duration, List<Keyframe> keyframes)
        {
            Duration = duration;
            Keyframes = keyframes;
        }

        public TimeSpan Duration { get; private set; }

        public List<Keyframe> Keyframes { get; private set; }
    }

    /// <summary>
    /// The transform of one bone, relative to its parent, at one time of a clip.
    /// </summary>
    public class Keyframe
    {
        public Keyframe(int bone, TimeSpan time, Matrix transform)
        {
            Bone = bone;
            Time = time;
            Transform = transform;
        }

        public int Bone { get; private set; }

        public TimeSpan Time { get; private set; }

        public Matrix Transform { get; private set; }
    }
}
