/*
 * Shows one drone's name, critical stats and current damage in a UI strip. SetParams stores the
 * drone and writes the fixed text, and Init or Reset rewrites that text along with the damage
 * line. Every text update returns early while no drone is attached, so SetParams has to run before
 * the strip shows anything.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DroneStrip : UIStrip
{
    [SerializeField] private Image tabBg;
    public TriggerButton ActionButton;
    [SerializeField] private Image ActionButtonImage;
    [SerializeField] private TextMeshProUGUI ShipName;
    [SerializeField] private TextMeshProUGUI ShipLevel;
    [SerializeField] private TextMeshProUGUI ShipDamage;
    [SerializeField] private TextMeshProUGUI CritDmg;
    [SerializeField] private TextMeshProUGUI CritRate;
    
    
    [SerializeField] private Image icon;
    public Image iconBg;
    [SerializeField] private Image progressHolder;
    [SerializeField] private TextMeshProUGUI upgradeCostTxt, newDPSTxt;
    [SerializeField] private Image upgradeProgress, lateUpgradeProgress;
    
    
    private Drone attachedDrone;

    private bool _isActive=true;
    
    /// <summary>
    /// The argument is cast to Drone only when it is not null, so a null argument keeps whatever
    /// drone was attached before, and the text is still refreshed from that drone.
    /// </summary>
    public override void SetParams(object droneToAttach)
    {
        if (droneToAttach != null)
        {
            attachedDrone = (Drone) droneToAttach;
        }
        UpdateStaticText();
    }

    public void Init()
    {
        Evaluate();
        UpdateVisuals();
    }

    public void Reset()
    {
        UpdateVisuals();
    }
    
    protected override void Evaluate()
    {
        if (attachedDrone == null) {
            return;
        }


    }

    protected override void UpdateVisuals()
    {
        UpdateStaticText();
        UpdateLevelData();
    }


    private void UpdateStaticText()
    {
        if (attachedDrone == null) {
            return;
        }

        ShipName.text = Language.Get(attachedDrone.Name);
        CritDmg.text = "Critical Multiplier: " + attachedDrone.levelData.BaseCriticalDamageMultiplier + "x";
        // The rate is shown as a percentage: a base rate of 0.25 becomes "Critical Rate: 25%". The
        // multiplication is done before the string concatenation.
        CritRate.text = "Critical Rate: " +  attachedDrone.levelData.BaseCriticalRate *100f + "%";
    }

    
    private void UpdateLevelData()
    {
        if (attachedDrone == null) {
            return;
        }
        
        Evaluate();

        // The damage is read again on each call, so this line only tracks level changes when
        // UpdateVisuals runs again.
        ShipDamage.text = "Damage: " + attachedDrone.GetCurrentLevelDamage().DoubleToFormattedString();
        
        UpdateProgress();
    }

    private void UpdateProgress()
    {
        
    }

    public void OnActionButtonPressed()
    {
        Evaluate();
    }

}
