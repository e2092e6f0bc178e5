/*
 * Turns the WASD and arrow keys into a normalized 2D movement direction, and returns zero while a
 * drama is playing. The direction property keeps static state between reads. Because of that
 * state, a momentary cancelling key combination briefly keeps the previous direction.
 */
using UnityEngine;

public class IcKeyControl
{
    /// <summary>
    /// Axis codes are -1/1 and -10/10, so keys on different axes never cancel and every single or
    /// diagonal combination sums to a distinct case: W+A gives -11, W+S gives 0, and W+A+S gives
    /// -10, which reads as Left.
    /// </summary>
    private const int Up = -1;
    private const int Down = 1;
    private const int Left = -10;
    private const int Right = 10;

    public IcKeyControl()
	{
		
	}

    private static Vector2 _prevDirection = Vector2.zero;
    private static float _time = 0;

    public static Vector2 direction
    {
        get
        {
			if(CGameWorld.GetApp().IsDrama())
			{
				return Vector2.zero;
			}
			
			int code = 0;
            bool hasKey = false;

            if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow))
			{
                hasKey = true;
                code += Up;
			}
            if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
			{
                hasKey = true;
                code += Left;
			}
            if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow))
			{
                hasKey = true;
                code += Down;
			}
            if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
			{
                hasKey = true;
                code += Right;
			}

            Vector2 dir;
            switch (code)
			{
                case Up:
                    dir = new Vector2(0, 1);
                    break;
                case Left:
                    dir = new Vector2(-1, 0);
                    break;
                case Right:
                    dir = new Vector2(1, 0);
                    break;
                case Down:
                    dir = new Vector2(0, -1);
                    break;
                case Up + Left:
                    dir = new Vector2(-1, 1);
                    break;
                case Up + Right:
                    dir = new Vector2(1, 1);
                    break;
                case Down + Left:
                    dir = new Vector2(-1, -1);
                    break;
                case Down + Right:
                    dir = new Vector2(1, -1);
                    break;
                default:
                    dir = Vector2.zero;
                    break;
			}
			
            // When keys are held but cancel out (W+S, or all four), the previous direction is kept
            // until 0.2 seconds of such reads add up. Each read adds Time.deltaTime, and any other
            // outcome resets the timer.
            if (hasKey && _time < 0.2f && dir == Vector2.zero)
			{
                dir = _prevDirection;
                _time += Time.deltaTime;
			}
            else
			{
                _time = 0;
			}

            _prevDirection = dir;
			
            // Diagonals such as (1,1) come out as about (0.707, 0.707), so diagonal speed matches
            // straight movement.
            return dir.normalized;
        }
    }
}
