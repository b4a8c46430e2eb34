/*
 * Layout of a Spine animation: skeleton asset path and starting animation name.
 */
namespace Entity {
    public class SpineUIAnimation : BaseEntity
    {
        public string mainAnimation;
        public bool   loopMainAnimation;

        public string Path;

    }
}
