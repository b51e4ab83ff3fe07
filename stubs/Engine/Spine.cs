// Stand-in for the Spine runtime. There is no skeleton art: every animation lasts
// SkeletonGraphic.duration seconds, and a track's Complete event fires when it ends.
using System.Collections;
using UnityEngine;

namespace Spine
{
    public class Animation
    {
        public string Name { get; internal set; }
    }

    public class TrackEntry
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        public event TrackEntryDelegate Complete;

        public Animation Animation { get; internal set; }

        internal void OnComplete() { Complete?.Invoke(this); }
    }

    public class AnimationState
    {
        private readonly Unity.SkeletonGraphic owner;
        private UnityEngine.Coroutine playing;

        internal AnimationState(Unity.SkeletonGraphic owner) { this.owner = owner; }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var entry = new TrackEntry { Animation = new Animation { Name = animationName } };
            // trackIndex is ignored here, so a new animation on any track ends the one playing,
            // unlike Spine, which keeps each track separate.
            owner.StopCoroutine(playing);
            playing = owner.StartCoroutine(Play(entry, loop));
            return entry;
        }

        private IEnumerator Play(TrackEntry entry, bool loop)
        {
            do
            {
                yield return new WaitForSeconds(owner.duration);
                entry.OnComplete();
            }
            while (loop);
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonGraphic : MonoBehaviour
    {
        public float duration = 1f;
        private AnimationState state;

        public AnimationState AnimationState { get { return state ??= new AnimationState(this); } }
    }
}
