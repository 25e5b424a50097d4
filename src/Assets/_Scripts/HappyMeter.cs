using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class HappyMeter : MonoBehaviour
{
    public UIManager uiManager;

    public TextMeshProUGUI label;
    public Slider slider;
    
    private MeterManager mm;

    // Start is called before the first frame update
    void Start()
    {
        mm = AppManager.instance.GetMeterManager();
    }

    // Update is called once per frame
    void Update()
    {
        if(mm) {
            UpdateSlider(mm.GetSmooshyHappinessPercentage());
        }
    }

    /// <summary>
    /// value is a 0–100 percentage. The float cast avoids integer division, so 45 sets the slider
    /// to 0.45 and shows "45%".
    /// </summary>
    public void UpdateSlider(int value)
    {
        slider.value = (float)value / 100;
        label.text = value.ToString() + "%";
    }
}
