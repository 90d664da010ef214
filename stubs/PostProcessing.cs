// Stand-in for the Unity engine's post-processing stack: it keeps the profile settings set on it.
namespace UnityEngine.PostProcessing
{
    public class PostProcessingBehaviour : MonoBehaviour { public PostProcessingProfile profile; }

    public class PostProcessingProfile : ScriptableObject
    {
        public ColorGradingModel colorGrading = new ColorGradingModel();
        public BloomModel bloom = new BloomModel();
    }

    public class PostProcessingModel { public bool enabled; }

    public class ColorGradingModel : PostProcessingModel
    {
        public struct BasicSettings { public float postExposure; }
        public struct Settings { public BasicSettings basic; }
        public Settings settings;
    }

    public class BloomModel : PostProcessingModel { }
}
