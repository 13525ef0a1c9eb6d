// Stand-in for Unity's post-processing package: a volume with a profile of effect settings that can be switched on and off; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.Rendering.PostProcessing
{
    public class PostProcessEffectSettings : Object
    {
        public bool active = true;
    }

    public class AmbientOcclusion : PostProcessEffectSettings
    {
    }

    public class MotionBlur : PostProcessEffectSettings
    {
    }

    public class Bloom : PostProcessEffectSettings
    {
    }

    public class ColorGrading : PostProcessEffectSettings
    {
    }

    public class PostProcessProfile : Object
    {
        public List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();

        public bool TryGetSettings<T>(out T outSetting) where T : PostProcessEffectSettings
        {
            foreach (PostProcessEffectSettings s in settings)
            {
                if (s != null && s.GetType() == typeof(T))
                {
                    outSetting = (T)s;
                    return true;
                }
            }
            outSetting = null;
            return false;
        }

        /// <summary>
        /// Adding a type already in the list adds a second entry here, and TryGetSettings returns
        /// the first one; the package's AddSettings throws InvalidOperationException for an effect
        /// already in the profile.
        /// </summary>
        public T AddSettings<T>() where T : PostProcessEffectSettings, new()
        {
            T s = new T();
            s.name = typeof(T).Name;
            settings.Add(s);
            return s;
        }
    }

    /// <summary>
    /// Only a plain profile field here. In the package, profile is a property that makes an
    /// instance copy of sharedProfile on first read, and the volume also has fields such as
    /// isGlobal, weight and priority.
    /// </summary>
    public class PostProcessVolume : MonoBehaviour
    {
        public PostProcessProfile profile;
    }
}
