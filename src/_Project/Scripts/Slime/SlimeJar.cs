/*
 * Hosts one slime inside a jar. It spawns the form under Slime and colors both jar lights from the
 * form color.
 */
using UnityEngine;
using UnityEngine.Rendering.Universal;

namespace _Project.Scripts.Slime
{
    public class SlimeJar : MonoBehaviour
    {
        public Transform Slime;
        public SlimeForm Form;

        public SpriteRenderer SlimeJarLight;
        public Light2D SlimeLight;

        public void Start()
        {
            
        }

        public void Init(SlimeForm form, ScriptableObject.SlimeData data)
        {
            // Form is replaced by the spawned copy, so later code reaches this instance rather
            // than the prefab that was passed in.
            Form = Instantiate(form, Slime);
            Form.Init(data);
            
            SlimeLight.color = data.Color.FormColor;
            // The jar glow copies the form color's RGB at a fixed 0.5 alpha.
            SlimeJarLight.color = new Color(data.Color.FormColor.r, data.Color.FormColor.g, data.Color.FormColor.b, 0.5f);
        }
    }
}
