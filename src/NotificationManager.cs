using UnityEngine;
using Notifications;

/// <summary>
/// Once the tutorial is finished, keeps one local reminder scheduled for the moment the next daily
/// reward is ready: a day after the last claim. Each call replaces the reminder scheduled before.
/// </summary>
public class NotificationManager : MonoBehaviour
{
    const int c_nNoReminder = -1;

    /// <summary>
    /// Static so that a restarted game (a new GameManager in the same process) still replaces the
    /// reminder that the device keeps.
    /// </summary>
    static int s_nReminderID = c_nNoReminder;

    public void Initialize()
    {
        if (!GameManager.s_gameManager.TutorialMGR.IsFinished())
        {
            return;
        }

        if (s_nReminderID != c_nNoReminder)
        {
            LocalNotifications.Cancel( s_nReminderID );
        }

        System.DateTime fireTime = System.DateTime.FromBinary( SaveData.SaveDataController.GetDRLastTime() ).AddDays( 1 );
        // A reward that is ready already is taken on this visit, so the next one is a day from now.
        if (fireTime <= System.DateTime.Now)
        {
            fireTime = System.DateTime.Now.AddDays( 1 );
        }
        LocalizationManager localMGR = GameManager.s_gameManager.LocalMGR;
        s_nReminderID = LocalNotifications.Schedule( localMGR.GetLocalizedValue( "notificationTitle" ), localMGR.GetLocalizedValue( "notificationText" ), fireTime );
    }
}
