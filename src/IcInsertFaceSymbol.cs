/*
 * On click, reads a two-digit face id from this object's name and appends the formatted face to
 * the IcInput under the parent IcCommonUIManager. It then closes the face panel reached through
 * the chat manager's faceButton.
 */
using UnityEngine;

public class IcInsertFaceSymbol : MonoBehaviour
{
    IcCommonUIManager inputs;
    private Transform m_transform;
    private int faceBit;

    void Start()
    {
        m_transform = transform;
        faceBit = 2;
    }

    void OnClick()
    {
        // Looked up again on every click, not cached at Start.
        inputs = NGUITools.FindInParents<IcCommonUIManager>(gameObject);
        string strFace = m_transform.name;
        // The digits start right after the first 'f', so a name of "f07" gives "07" and id 7.
        // There must be at least two characters after that 'f', or Substring throws.
        int face = strFace.IndexOf('f');
        string str = strFace.Substring(face + 1, faceBit);

        int iFaceID = 0;
        if (int.TryParse(str, out iFaceID) && inputs != null)
        {
            inputs.GetComponentInChildren<IcInput>().Append(IcRichTextUtil.FaceFormat(iFaceID), false);
        }

        IcChatUIManager pChatUIManager = NGUITools.FindInParents<IcChatUIManager>(gameObject);
        if (pChatUIManager != null)
        {
            GameObject go = pChatUIManager.faceButton;
            if (go != null)
            {
                IcFaceSymbolControl control = go.GetComponentInChildren<IcFaceSymbolControl>();
                if (control != null)
                {
                    control.CloseFaceSymbol();
                }
            }
        }
    }
}
