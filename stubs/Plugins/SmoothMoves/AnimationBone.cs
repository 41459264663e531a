// Stands in for SmoothMoves' AnimationBone (one bone of the animation data, by name).
namespace SmoothMoves
{
    public class AnimationBone
    {
        public string boneName;

        public AnimationBone(string boneName)
        {
            this.boneName = boneName;
        }
    }
}
