/*
 * Singleton that loads the damage meter dialog once under itself and opens or closes it, tracking
 * whether it was opened through toggleDamageMeter.
 */
using UnityEngine;
using Pelteto;

namespace Pelteto
{
public class CommonDamageMeter : MonoSingleton<CommonDamageMeter>
{
    public DialogDamageMeter damageMeter { get; private set; }
    public bool wasDamageMeterOpened { get; private set; }

    public override void Init()
    {
        loadResource();
    }

    /// <summary>
    /// The flag changes only here, so calling showDamageMeter or back directly leaves it unchanged.
    /// </summary>
    public void toggleDamageMeter()
    {
        if(wasDamageMeterOpened)
        {
            back();

            wasDamageMeterOpened = false;
        }
        else
        {
            showDamageMeter();

            wasDamageMeterOpened = true;
        }
    }

    public void showDamageMeter()
    {
        // An open chat window is closed first so the two dialogs are not shown together.
        if (MonoSingleton<ChatManager>.hasInstance() && MonoSingleton<ChatManager>.instance.wasChatWindowOpened)
        { 
            MonoSingleton<ChatDialogManager>.instance.closeChatDialog();
        }
        // Activating before updateContent lets the dialog's Awake assign its manager and back
        // action, and allows the dialog to start its refresh coroutine.
        if (damageMeter.gameObject.activeInHierarchy == false)
            damageMeter.gameObject.SetActive(true);

        damageMeter.updateContent();
    }

    public void back()
    {
        if (damageMeter != null)
        {
            // The dialog's Awake sets backBtnAction to its gevClose unless something reassigns it.
            damageMeter.backBtnAction();
        }
    }

    void loadResource()
    {
        if (damageMeter == null)
        {
            var prefab = MonoSingleton<ResourceManager>.instance.loadGui("CommonDamageMeter");
            if (prefab == null)
            {
                return;
            }

            prefab.transform.parent = gameObject.transform;
            damageMeter = prefab.GetComponent<DialogDamageMeter>();
        }
    }
}
}
