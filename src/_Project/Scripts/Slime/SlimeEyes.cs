/*
 * Tints every eyelid sprite with the body color, so the lids blend into the slime.
 */
using UnityEngine;

namespace _Project.Scripts.Slime
{
    public class SlimeEyes : MonoBehaviour
    {
        public EyeBlinkController BlinkController;

        public SpriteRenderer[] EyelidSprites;

        public void Init(Color formColor)
        {
            foreach (SpriteRenderer eyelidSprite in EyelidSprites)
            {
                eyelidSprite.color = formColor;
            }
        }
    }
}
