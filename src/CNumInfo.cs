/// <summary>
/// Signed mixed-number arithmetic, where a value is m_iInt plus the fraction m_iMol over m_iDen and
/// m_bPlus gives the sign. Each operator turns its operands into the both-positive case through
/// Positive and the sign rules, computes on magnitudes, and fixes the sign on the result.
/// RetFraction normalises each result by moving whole units from the fraction into m_iInt and
/// reducing the fraction by GetCd.
/// </summary>
public class CNumInfo
{
	public int m_iInt = 0;
	public int m_iMol = 0;
	public bool m_bPlus = true;
	public int m_iDen = 1;

    public bool IsInteger
    {
        get { return 0 == m_iMol; }
    }
	
	/// <summary>
	/// Finds the common divisor by repeated subtraction, so (4, 6) goes to (4, 2), then (2, 2),
	/// giving 2; a zero x yields y, so a zero numerator reduces to 0 over 1.
	/// </summary>
	int GetCd(int x , int y)
	{
		if (0 == x)
		{
			return y;
		}
		while (x != y)
		{
			if (x > y)
			{
				x = x - y;
			}
			else
			{
				y = y - x;
			}
		};
		
		return x;
	}
	
	/// <summary>
	/// Returns the whole units it takes out of the fraction, which callers add to m_iInt: 6 over 8
	/// becomes 3 over 4 and returns 0, and 7 over 2 becomes 1 over 2 and returns 3.
	/// </summary>
	int RetFraction()
	{
		if (m_iMol < m_iDen)
		{
			int cd = GetCd(m_iMol , m_iDen);
			m_iMol = m_iMol / cd;
			m_iDen = m_iDen / cd;
			return 0;
		}
		else if (m_iMol > m_iDen)
		{
			int result;
			result = m_iMol / m_iDen;
			m_iMol = m_iMol % m_iDen;
			int cd = GetCd(m_iMol , m_iDen);
			m_iMol = m_iMol / cd;
			m_iDen = m_iDen / cd;
			return result;
		}
		else
		{
			m_iMol = 0;
			m_iDen = 1;
			return 1;
		}
	}
	
	/// <summary>
	/// Copy of x with a positive sign.
	/// </summary>
	static CNumInfo Positive(CNumInfo x)
	{
		CNumInfo c = new CNumInfo();
		c.m_iInt = x.m_iInt;
		c.m_iMol = x.m_iMol;
		c.m_iDen = x.m_iDen;
		return c;
	}
	
	public static CNumInfo operator +(CNumInfo a , CNumInfo b)
	{
		if (a.m_bPlus && b.m_bPlus)
		{
			CNumInfo c = new CNumInfo();
			c.m_bPlus = true;
			c.m_iInt = a.m_iInt + b.m_iInt;
			if ( !a.IsInteger || !b.IsInteger )
			{
				// Both fractions go over a common denominator, so 1/2 + 1/2 gives 4 over 4, which
				// RetFraction turns into 0 over 1 with a carried 1.
				c.m_iMol = a.m_iMol*b.m_iDen + b.m_iMol*a.m_iDen;
				c.m_iDen = a.m_iDen*b.m_iDen;
				c.m_iInt += c.RetFraction();
			}
			return c;
		} 
		else if ( !a.m_bPlus && !b.m_bPlus )
		{
			a = Positive(a); b = Positive(b);
			CNumInfo c = a + b;
			c.m_bPlus = false;
			return c;
		}
		else if (!a.m_bPlus)
		{
			a = Positive(a);
			return b - a;
		}
		else
		{
			b = Positive(b);
			return a - b;
		}
	}
	
	public static CNumInfo operator -(CNumInfo a , CNumInfo b)
	{
		if ( a.m_bPlus && b.m_bPlus )
		{
			if ( a.m_iInt < b.m_iInt || ( a.m_iInt == b.m_iInt && a.m_iMol*b.m_iDen < b.m_iMol*a.m_iDen ) )
			{
				// a is smaller than b, so the result is -(b - a).
				CNumInfo r = b - a;
				r.m_bPlus = false;
				return r;
			}
			// Borrows one whole when a's fraction is smaller: for 3 1/4 - 2 1/2, a becomes 2 5/4
			// and the difference is 6 over 8, reduced to 3/4.
			if ( a.m_iMol*b.m_iDen < b.m_iMol*a.m_iDen )
			{
				a.m_iMol += a.m_iDen;
				if ( a.m_iInt < 1 )
				{
					a.m_bPlus = false;
					return a - b;
				}
				else
				{
					--a.m_iInt;
				}
			}
			
			CNumInfo c = new CNumInfo();
			c.m_bPlus = true;
			if ( a.m_iInt < b.m_iInt ) { c.m_bPlus = false; }
			c.m_iInt = (a.m_iInt > b.m_iInt) ? a.m_iInt - b.m_iInt : b.m_iInt - a.m_iInt;
			c.m_iMol = a.m_iMol*b.m_iDen - b.m_iMol*a.m_iDen;
			c.m_iDen = a.m_iDen*b.m_iDen;
			c.m_iInt += c.RetFraction();
			return c;
		} 
		else if ( !a.m_bPlus && !b.m_bPlus )
		{
			a = Positive(a); b = Positive(b);
			return b - a;
		}
		else if ( !a.m_bPlus )
		{
			a = Positive(a);
			CNumInfo c = a + b;
			c.m_bPlus =false;
			return c;
		}
		else 
		{ 
			return a + Positive(b); 
		}
	}
	
	public static CNumInfo operator *(CNumInfo a , CNumInfo b)
	{
		if ( a.m_bPlus && b.m_bPlus )
		{
			CNumInfo c = new CNumInfo();
			c.m_bPlus = true;
			c.m_iInt = a.m_iInt * b.m_iInt;
			if ( !a.IsInteger || !b.IsInteger )
			{
				// Expands (ai + am/ad)(bi + bm/bd) over ad*bd, so 1 1/2 times 2 gives 2 over 2,
				// carried into 2 + 1 = 3.
				c.m_iMol = a.m_iInt*b.m_iMol*a.m_iDen + a.m_iMol*b.m_iInt*b.m_iDen + a.m_iMol*b.m_iMol;
				c.m_iDen = a.m_iDen*b.m_iDen;
				c.m_iInt += c.RetFraction();
			}
			return c;
		} 
		else if ( !a.m_bPlus && !b.m_bPlus )
		{
			a = Positive(a); b = Positive(b);
			return a * b;
		}
		else 
		{
			a = Positive(a); b = Positive(b);
			CNumInfo c = a * b;
			c.m_bPlus = false;
			return c;
		}
	}
	
	public static CNumInfo operator / (CNumInfo a , CNumInfo b)
	{
		if ( a.m_bPlus && b.m_bPlus )
		{
			CNumInfo c = new CNumInfo();
			c.m_bPlus = true;
            if (a.IsInteger && b.IsInteger)
            {
                // For whole numbers, the result is the quotient plus the remainder over the
                // divisor, so 7 / 2 is 3 1/2; equal values give 1.
                if (a.m_iInt > b.m_iInt)
                {
                    c.m_iInt = a.m_iInt / b.m_iInt;
                    c.m_iMol = a.m_iInt % b.m_iInt;
                    if (c.m_iMol != 0)
                    {
                        c.m_iDen = b.m_iInt;
                    }
                    c.m_iInt += c.RetFraction();
                }
                else if (a.m_iInt < b.m_iInt)
                {
                    if (a.m_iInt != 0)
                    {
                        c.m_iMol = a.m_iInt;
                        c.m_iDen = b.m_iInt;
                        c.m_iInt += c.RetFraction();
                    }
                }
                else { c.m_iInt = 1; }
            }
            else
            {
				// Treats both operands as improper fractions and multiplies by the reciprocal, so
				// 1 1/2 divided by 1/2 gives 6 over 2, normalised to 3.
				c.m_iMol = (a.m_iInt*a.m_iDen + a.m_iMol)*b.m_iDen;
				c.m_iDen = (b.m_iInt*b.m_iDen + b.m_iMol)*a.m_iDen;
				c.m_iInt += c.RetFraction();
			}
			return c;
		} 
		else if ( !a.m_bPlus && !b.m_bPlus )
		{
			a = Positive(a); b = Positive(b);
			return a / b;
		}
		else 
		{
			a = Positive(a); b = Positive(b);
			CNumInfo c = a / b;
			c.m_bPlus = false;
			return c;
		}
	}
}
