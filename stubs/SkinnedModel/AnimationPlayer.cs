// Stand-in for the skinned-model sample library that XNA games linked: plays a clip by
// interpolating each bone between the keyframes around the current time, written from this
// game's callers.
using System;
using Microsoft.Xna.Framework;

namespace SkinnedModel
{
    public class AnimationPlayer
    {
        private SkinningData skinningData;
        private AnimationClip currentClip;
        private TimeSpan currentTime;
        private Matrix[] boneTransforms;
        private Matrix[] skinTransforms;

        public AnimationPlayer(SkinningData skinningData)
        {
            this.skinningData = skinningData;
            boneTransforms = skinningData.BindPose.ToArray();
            skinTransforms = new Matrix[boneTransforms.Length];
        }

        public void StartClip(AnimationClip clip)
        {
            currentClip = clip;
            currentTime = TimeSpan.Zero;
        }

        /// <summary>
        /// Advances the clip by time (or, when relativeToCurrentTime is false, jumps to it), looping
        /// past its end, and rebuilds the skin transforms with rootTransform under the root bone.
        /// </summary>
        public void Update(TimeSpan time, bool relativeToCurrentTime, Matrix rootTransform)
        {
            if (relativeToCurrentTime)
                time += currentTime;
            if (currentClip.Duration > TimeSpan.Zero)
                time = TimeSpan.FromTicks(time.Ticks % currentClip.Duration.Ticks);
            currentTime = time;

            for (int bone = 0; bone < boneTransforms.Length; bone++)
                boneTransforms[bone] = BoneTransformAt(bone, time);

            Matrix[] worldTransforms = new Matrix[boneTransforms.Length];
            for (int bone = 0; bone < boneTransforms.Length; bone++)
            {
                int parent = skinningData.SkeletonHierarchy[bone];
                worldTransforms[bone] = boneTransforms[bone] * (parent < 0 ? rootTransform : worldTransforms[parent]);
                skinTransforms[bone] = skinningData.InverseBindPose[bone] * worldTransforms[bone];
            }
        }

        private Matrix BoneTransformAt(int bone, TimeSpan time)
        {
            Keyframe before = null;
            Keyframe after = null;
            foreach (Keyframe keyframe in currentClip.Keyframes)
            {
                if (keyframe.Bone != bone)
                    continue;
                if (keyframe.Time <= time)
                    before = keyframe;
                else if (after == null)
                    after = keyframe;
            }
            if (before == null)
                return after == null ? skinningData.BindPose[bone] : after.Transform;
            if (after == null)
                return before.Transform;
            float amount = (float)((time - before.Time).TotalSeconds / (after.Time - before.Time).TotalSeconds);
            return Matrix.Lerp(before.Transform, after.Transform, amount);
        }

        public Matrix[] GetSkinTransforms()
        {
            return skinTransforms;
        }
    }
}
