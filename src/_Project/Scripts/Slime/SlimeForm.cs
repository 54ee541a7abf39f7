/*
 * Builds a slime body from SlimeData. It spawns the eyes prefab under EyesTransofrm and colors the
 * eyelids, body and dimples. Finally it sets the mouth sprite.
 */
using _Project.Scripts.ScriptableObject;
using UnityEngine;

namespace _Project.Scripts.Slime
{
    public class SlimeForm : MonoBehaviour
    {
        public Transform    EyesTransofrm;
        public SpriteRenderer FormSprite;
        public SpriteRenderer[] DimpleSprites;
        public SpriteRenderer MouthSprite;

        public void Init(SlimeData data)
        {
            // The eyes are a fresh instance of the prefab, parented to EyesTransofrm. Init is then
            // called on that copy, not on the config asset.
            SlimeEyes slimeEyes = Instantiate(data.Eyes, EyesTransofrm);
            slimeEyes.Init(data.Color.FormColor);
            
            FormSprite.color = data.Color.FormColor;

            foreach (SpriteRenderer dimpleSprite in DimpleSprites)
            {
                dimpleSprite.color = data.Color.DimpleColor;
            }
            
            MouthSprite.sprite = data.Mouth;
        }
    }
}
