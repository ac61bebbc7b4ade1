/*
 * Material-driving animators built on BaseAnimator. Awake resolves the shader property id from
 * Value, falls back to the Renderer's own material instance when none is assigned, runs the base
 * random start, and samples the start pose (1 with PlayInverse, else 0). OnDestroy destroys the
 * material only when it came from the renderer. Subclasses interpolate a color, a float, or a
 * texture offset from the curve output.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Alvario.Packages.MaterialAnimations
{
    public abstract class MaterialAnimator : BaseAnimator
    {
        protected bool UsesSharedMaterial = true;
        [SerializeField] public Material TheMaterial;

        protected int ValueHash;

        /******************************************************************/

        protected override void Awake()
        {
            ValueHash = Shader.PropertyToID(Value);
            
            if (TheMaterial == null)
            {
                var ourRenderer = GetComponent<Renderer>();
                if (ourRenderer == null)
                    throw new System.NullReferenceException("You have no material assigned to material animator but there is also no renderer component on the gameObject!");
                // Renderer.material yields a per-renderer instance, so this component owns it and
                // UsesSharedMaterial becomes false.
                TheMaterial = ourRenderer.material;
                UsesSharedMaterial = false;
            }

            base.Awake();

            Sample(PlayInverse ? 1 : 0);
        }

        protected virtual void OnDestroy()
        {
            if (!UsesSharedMaterial)
                Destroy(TheMaterial);
        }
    }

    public class MaterialColorAnimator : MaterialAnimator
    {
        [SerializeField] protected Color StartValue;
        [SerializeField] protected Color EndValue;

        /******************************************************************/
        
        protected override void Sample(float sample)
        {
            TheMaterial.SetColor(ValueHash, Color.Lerp(StartValue, EndValue, sample));
        }
    }

    public class MaterialFloatAnimator : MaterialAnimator
    {
        [SerializeField] protected float StartValue;
        [SerializeField] protected float EndValue;

        /******************************************************************/
        
        protected override void Sample(float sample)
        {
            // Not clamped: StartValue 2, EndValue 6 and sample 0.5 give 4, and curve values above
            // 1 overshoot.
            TheMaterial.SetFloat(ValueHash, StartValue + (EndValue - StartValue) * sample);
        }
    }

    public class MaterialTextureOffset : MaterialAnimator
    {
        [SerializeField] protected Vector2 Speed;

        private bool _useCustomProperty;

        /******************************************************************/
        
        protected override void Awake()
        {
            base.Awake();

            // base.Awake has already called Sample while this flag was still false, so that first
            // sample goes to mainTextureOffset.
            _useCustomProperty = !string.IsNullOrEmpty(Value);
        }

        protected override void Sample(float sample)
        {
            if (!_useCustomProperty)
                TheMaterial.mainTextureOffset = Speed * sample;
            else
                TheMaterial.SetVector(ValueHash, new Vector4(Speed.x * sample, Speed.y * sample, 0, 0));
        }
    }
}
