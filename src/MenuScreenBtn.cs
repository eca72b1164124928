/*
 * Forwards an alert type to its notification object when one is assigned.
 */
using UnityEngine;

public class MenuScreenBtn : MonoBehaviour
{

    [SerializeField] Notif notifObj;

    public void SetNotifState(Notif.AlretType type)
    {
        if(notifObj != null)
        {
            notifObj.Show(type);
        }
    }
}
