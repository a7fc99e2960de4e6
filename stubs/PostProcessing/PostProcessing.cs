// Stand-in for Unity's post-processing stack (UnityEngine.Rendering.PostProcessing): the layer,
// volume and profile keep their values; no image effect is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Rendering.PostProcessing
{
    public class PostProcessLayer : Behaviour { }

    public class PostProcessVolume : Behaviour
    {
        public float weight = 1f;
    }

    public class PostProcessProfile : ScriptableObject
    {
        public List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();
        public T GetSetting<T>() where T : PostProcessEffectSettings => settings.OfType<T>().FirstOrDefault();
        /// <summary>
        /// A second effect of one type is just appended here; Unity's profile throws
        /// InvalidOperationException when that effect already exists.
        /// </summary>
        public T AddSettings<T>() where T : PostProcessEffectSettings, new() { var s = new T(); settings.Add(s); return s; }
    }

    [Serializable]
    public class ParameterOverride<T>
    {
        public T value;
        public void Override(T x) { value = x; }
    }
    [Serializable] public sealed class FloatParameter : ParameterOverride<float> { }

    [Serializable] public abstract class PostProcessEffectSettings { }
    [Serializable] public sealed class Bloom : PostProcessEffectSettings { public FloatParameter intensity = new FloatParameter(); }
}
