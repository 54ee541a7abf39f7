/*
 * Keeps one persistent queue of inactive bubble instances. Start pre-fills initialPoolSize of
 * them, and the pool grows by one whenever it is empty. GetBubble moves and activates a bubble;
 * ReturnBubble reparents, deactivates and queues it again. The pool never shrinks.
 */
using UnityEngine;
using System.Collections.Generic;

public class JarBubblePool : MonoBehaviour
{
    public JarBubble bubblePrefab;
    public int initialPoolSize = 20;

    private Queue<JarBubble> pool = new Queue<JarBubble>();

    // Singleton instance
    private static JarBubblePool _instance;
    public static JarBubblePool Instance => _instance;

    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }
    
    private void Start()
    {
        for (var i = 0; i < initialPoolSize; i++)
        {
            CreateNewBubble();
        }
    }

    private void CreateNewBubble()
    {
        // Each instance is created under the pool and kept inactive until handed out.
        JarBubble b = Instantiate(bubblePrefab, transform);
        b.gameObject.SetActive(false);
        pool.Enqueue(b);
    }

    public JarBubble GetBubble(Vector3 position)
    {
        // With the default 20 all handed out, the 21st request creates one more bubble.
        if (pool.Count == 0)
            CreateNewBubble();

        JarBubble bubble = pool.Dequeue();
        bubble.transform.position = position;
        bubble.gameObject.SetActive(true);

        return bubble;
    }

    public void ReturnBubble(JarBubble bubble)
    {
        // Back under the pool, so a spawner that goes with its scene does not take queued bubbles
        // along.
        bubble.transform.parent = transform;
        bubble.gameObject.SetActive(false);
        // Returned bubbles go to the back of the queue, so the longest-idle one is handed out
        // first.
        pool.Enqueue(bubble);
    }
}
