using _Project.Scripts.ScriptableObject;
using UnityEngine;

namespace _Project.Scripts.Slime
{
    public class SlimeGenerator : MonoBehaviour
    {
        public DropZone[] Sectors;
        public SlimeJar JarPrefab;

        public SlimesConfig Config;

        /// <summary>
        /// A full set of jars is generated once when the scene starts.
        /// </summary>
        public void Start()
        {
            Generate();
        }

        public void Generate()
        {
            // Each sector gets its own new jar. The jar is built from a form, color, eyes and
            // mouth drawn from the config arrays through GetRandom. It is then handed to that
            // sector's Occupy.
            foreach (DropZone sector in Sectors)
            {
                SlimeJar slime = Instantiate(JarPrefab);
                slime.Init(Config.Forms.GetRandom(), new SlimeData()
                {
                    Color = Config.Colors.GetRandom(),
                    Eyes = Config.Eyes.GetRandom(),
                    Mouth = Config.Mouthes.GetRandom()
                });
                
                sector.Occupy(slime.gameObject);
            }
        }
    }
}
