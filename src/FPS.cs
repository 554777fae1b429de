/*
 * Counts frames, turns the count into frames per second once each updateInterval seconds of real
 * time, and draws that rate as a blue label with three decimals.
 */
using UnityEngine;

[System.Serializable]
public class FPS : MonoBehaviour
{
    public float updateInterval = 0.5F;
    private double lastInterval;
    private int frames = 0;
    public float fps0 = 0;
    public Touch touch;

    public virtual void Start()
    {

    }

    public virtual void Update()
    {
        ++frames;
        float timeNow = Time.realtimeSinceStartup;
        if (timeNow > lastInterval + updateInterval)
        {
            // Averages over the whole elapsed window, so 30 frames in 0.5 seconds gives 60.
            fps0 = (float)(frames / (timeNow - lastInterval));
            frames = 0;
            lastInterval = timeNow;
        }

    }

    public virtual void OnGUI()
    {
        GUI.color = Color.blue;
        GUI.Label(new Rect(10, 80, 200, 100), fps0.ToString("f3"));
    }
}
