/*
 * Sets an orthographic camera's size to CameraSize.Instance.K divided by the screen's aspect
 * ratio. The ratio is always taken as at least 1, whatever the orientation. Non-orthographic
 * cameras are left unchanged.
 */
using UnityEngine;

public static class CameraAutoResize  
{  
    public static void AutoResize(this Camera target)  
    {  
        CameraAutoResize.AutoResize(target, Screen.width, Screen.height);  
    }  
    public static void AutoResize(this Camera target, float width, float height)  
    {  
        if (target.orthographic)  
        {  
            float aspectRatio = width / height;  
            // Portrait sizes are inverted, so 1080x1920 gives 0.5625, which becomes 1.78, the same
            // as landscape.
            if (aspectRatio < 1)  
            {    
                aspectRatio = 1.0f / aspectRatio;    
            }  
  
            // The minimum equals the value, so this only caps the ratio at 1.5. For example,
            // 1920x1080 gives 1.78, which is capped to 1.5, and K 1.5 then yields a size of 1.
            aspectRatio = Mathf.Clamp(aspectRatio, aspectRatio, 1.5f);
            float size = CameraSize.Instance.K / aspectRatio;
            
            target.orthographicSize = size;  
        }  
    }
 
}  
