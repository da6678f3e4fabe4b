// Stand-in for Unity's TrackedReference (UnityEngine): base of engine handles (e.g. AnimationState) compared by reference.
namespace UnityEngine
{
    public class TrackedReference
    {
        protected TrackedReference() { }

        public static bool operator ==(TrackedReference x, TrackedReference y) { return ReferenceEquals(x, y); }
        public static bool operator !=(TrackedReference x, TrackedReference y) { return !ReferenceEquals(x, y); }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public static implicit operator bool(TrackedReference exists) { return (object)exists != null; }
    }
}
