/*
 * Measures frame rate over half-second windows and, on a run with no saved "_Quality" key, sets a
 * quality level once, 10 s in, from the average of those windows. Update sums each window's rate,
 * and AverageFps divides that sum by the window count.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPSCounter : MonoBehaviour
{
    private const float fpsMeasurePeriod = 0.5f;

    private float avg;

    private float total;

    private int m_FpsAccumulator;

    private float m_FpsNextPeriod;

    private int m_CurrentFps;

    private const string display = "{0}";

    private Text m_Text;

    public Settings setting;

    public GameManager gamemanager;

    private int counter;

    private void Start()
    {
        // The first window closes half a second after Start.
        this.m_FpsNextPeriod = Time.realtimeSinceStartup + fpsMeasurePeriod;
        if (!PlayerPrefs.HasKey("_Quality"))
        {
            // The automatic choice is scheduled only while no quality has been saved, and runs
            // once; by 10 s about 20 windows have been summed.
            base.Invoke("AverageFps", 10f);
        }
    }

    private void Update()
    {
        this.m_FpsAccumulator++;
        if (Time.realtimeSinceStartup > this.m_FpsNextPeriod)
        {
            // The rate is frames per window scaled to a second: 15 frames in 0.5 s gives 30.
            this.m_CurrentFps = (int)(this.m_FpsAccumulator / fpsMeasurePeriod);
            this.m_FpsAccumulator = 0;
            // Each deadline steps forward from the previous one rather than from the current time,
            // so late frames don't shift later windows.
            this.m_FpsNextPeriod += fpsMeasurePeriod;
            this.total += this.m_CurrentFps;
            this.counter++;
        }
    }

    public void AverageFps()
    {
        // Rates of 60, 40 and 20 give 120 / 3 = 40, which selects high quality.
        this.avg = this.total / this.counter;
        // Above 30 gives level 0 (high). Above 20 up to 30 gives 1. An average of 20 or below
        // gives 2 (low).
        if (this.avg > 30f)
        {
            this.setting._QualitySettings(0);
            this.gamemanager.ShowMessage("Settings: High Quality Graphics", Color.green);
        }
        else if (this.avg <= 30f && this.avg > 20f)
        {
            this.setting._QualitySettings(1);
            this.gamemanager.ShowMessage("Settings: Meduim Quality Graphics", Color.blue);
        }
        else
        {
            this.setting._QualitySettings(2);
            this.gamemanager.ShowMessage("Settings: Low Quality Graphics", Color.red);
        }
    }
}
