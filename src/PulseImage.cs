using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Starts pulsing when the image becomes enabled and stops when it is disabled; it polls the
/// Image's enabled flag, and also stops while this component is disabled.
/// </summary>
public class PulseImage : MonoBehaviour
{
    [Tooltip("Will pull any image on this gameobject if empty")]
    public Image image;
    public Color brightColor = Color.white;
    public Color darkColor = new Color(0.5f, 0.5f, 0.5f);
    public float interval = 0.35f;

    private bool active;
    private string animID;

    private void Awake()
    {
        if (image == null)
        {
            image = GetComponent<Image>();
        }
        if (image == null)
        {
            Debug.LogWarning(@"PulseImage missing image! " + this, this);
            this.enabled = false;
        }
    }
    private void OnEnable()
    {
        // Reset so the next Update restarts the pulse if the image is showing.
        active = false;
    }
    private void OnDisable()
    {
        // Stops the pulse while disabled; OnEnable lets the next Update start it again.
        if (active)
        {
            StartAnimation(false);
        }
    }
    void Update()
    {
        if (active != image.enabled)
        {
            active = image.enabled;
            StartAnimation(active);
        }
    }

    void StartAnimation(bool start)
    {
        if (start)
        {
            image.color = brightColor;
            animID = CoAnimatorHelper.LerpColorTo(image, darkColor, interval, 0f, Ease.EaseInOutCubic, true);
            CoAnimator.SetPingpong(animID, true);
        }
        else
        {
            // Brightness is restored before cancelling so the image is not left mid-fade.
            image.color = brightColor;
            CoAnimator.CancelAnimation(animID);
        }
    }
}
