/*
 * Routes dialog lines to the demo panel through one lazily created instance. Overloads without a
 * direction alternate sides, starting on the left. Type-id calls use an existing role from the
 * role manager when there is one and otherwise pass only the id. Every path ends in a coroutine
 * that shows the line at once if the panel exists. Otherwise the coroutine opens the window and
 * polls each frame for up to 5 seconds before logging an error.
 */
using UnityEngine;
using System.Collections;

public class IcDemoUIManage {

    /// <summary>
    /// Created on the first Instance access and reused afterwards.
    /// </summary>
    static IcDemoUIManage mInstance;
    /// <summary>
    /// Side used for the most recent line. It starts as EDIR_NONE, so the first undirected line
    /// goes left.
    /// </summary>
    private EDemoDir mDir = EDemoDir.EDIR_NONE;

    public static IcDemoUIManage Instance
    {
        get { 
            if(mInstance == null)
            {
                mInstance = new IcDemoUIManage();
            }
            return mInstance; 
        }
    }

    public void Open()
    {
        IcCommonUIManager.Instance.ShowWindow("demopanel", EWindowOpenType.EWT_None, false, 0f);
    }

    public void Close()
    {
        IcCommonUIManager.Instance.DeleteWindow("demopanel");
    }

    public void OpenDemo(int typeId, string text)
    {
        // Alternation: NONE or any unlisted value goes to LEFT, LEFT goes to RIGHT, and RIGHT goes
        // to LEFT.
        switch (mDir)
        {
            case EDemoDir.EDIR_LEFT:
                mDir = EDemoDir.EDIR_RIGHT;
                break;
            case EDemoDir.EDIR_RIGHT:
                mDir = EDemoDir.EDIR_LEFT;
                break;
            default:
                mDir = EDemoDir.EDIR_LEFT;
                break;
        }
        OpenDemo(typeId, text, mDir);
    }

    public void OpenDemo(int typeId, string text, EDemoDir dir)
    {
        IcRole tempRole = CGameWorld.GetRoleManager().GetTypeRole(typeId);
        if (tempRole != null)
        {
            OpenDemo(tempRole, text, dir);
        }
        else
        {
            // No role is passed here, so the panel resolves the speaker from the type id alone.
            CGameWorld.GetCoroutineManager().StartCoroutine(DemoCoroutine(typeId, text, dir));
        }
    }

    public void OpenDemo(IcRole role, string text)
    {
        if (role == null)
        {
            return;
        }
        switch (mDir)
        {
            case EDemoDir.EDIR_LEFT:
                mDir = EDemoDir.EDIR_RIGHT;
                break;
            case EDemoDir.EDIR_RIGHT:
                mDir = EDemoDir.EDIR_LEFT;
                break;
            default:
                mDir = EDemoDir.EDIR_LEFT;
                break;
        }
        OpenDemo(role, text, mDir);
    }

    public void OpenDemo(IcRole role, string text, EDemoDir dir)
    {
        // Passes type id 0 because the coroutine checks the role first and then uses
        // ShowDialogByRole.
        CGameWorld.GetCoroutineManager().StartCoroutine(DemoCoroutine(0, text, dir, role));
    }

    IEnumerator DemoCoroutine(int typeId, string text, EDemoDir dir, IcRole role = null)
    {

        IcDemoPanel demoPnael = IcCommonUIManager.Instance.DemoPanel;
        if (demoPnael != null)
        {
            // Records the side actually shown, so explicitly directed calls also steer the next
            // alternation.
            mDir = dir;
            if (role != null)
            {
                demoPnael.ShowDialogByRole(role, text, dir);
            }
            else
            {
                demoPnael.ShowDialogByType(typeId, text, dir);
            }
        }
        else
        {
            Open();
            // Time.deltaTime follows scaled game time, so at 60 frames per second the wait lasts
            // about 300 frames.
            float timeOut = 5f;
            float acTime = 0f;
            while (demoPnael == null && acTime < timeOut)
            {
                yield return null;
                acTime += Time.deltaTime;
                demoPnael = IcCommonUIManager.Instance.DemoPanel;
            }
            if (demoPnael != null)
            {
                mDir = dir;
                if (role != null)
                {
                    demoPnael.ShowDialogByRole(role, text, dir);
                }
                else
                {
                    demoPnael.ShowDialogByType(typeId, text, dir);
                }
            }
            else
            {
                IcLog.LogError("Open DemoPanel time out!");
            }
        }
    }
}
