/*
 * Holds the pools of slime parts that the generator picks from. SlimeData carries one chosen
 * color, mouth and eyes prefab into the form and jar setup.
 */
using _Project.Scripts.Slime;
using UnityEngine;

namespace _Project.Scripts.ScriptableObject
{
    [CreateAssetMenu(fileName = "SlimesConfig", menuName = "Game/Slimes Config")]
    public class SlimesConfig : UnityEngine.ScriptableObject
    {
        /// <summary>
        /// Forms and Eyes hold prefab components that get instantiated later, while Colors and
        /// Mouthes are applied as values.
        /// </summary>
        public SlimeForm[] Forms;
        public SlimeColor[] Colors;
        public Sprite[] Mouthes;
        public SlimeEyes[] Eyes;
    }

    [System.Serializable]
    public class SlimeColor
    {
        /// <summary>
        /// FormColor tints the body, eyelids and jar lights, and DimpleColor tints only the
        /// dimples.
        /// </summary>
        public Color FormColor = Color.white;
        public Color DimpleColor = Color.white;
    }

    [System.Serializable]
    public class SlimeData
    {
        public SlimeColor Color;
        public Sprite     Mouth;
        public SlimeEyes  Eyes;
    }
}
