/*
 * A three-part version number (major, minor, patch) with a full set of comparisons. The relational
 * operators, Equals and CompareTo all route through Comparison. Comparison orders null below any
 * version and compares the parts numerically: major first, then minor, then patch.
 */
using System;

public class iOSOperatingSystemVersion : IComparable<iOSOperatingSystemVersion>
{
    /// <summary>
    /// The parts are public and writable, so changing one after the object is used as a hash key
    /// changes its hash code.
    /// </summary>
    public int majorVersion;
    public int minorVersion;
    public int patchVersion;

    public iOSOperatingSystemVersion(int major, int minor, int patch)
    {
        majorVersion = major;
        minorVersion = minor;
        patchVersion = patch;
    }

    public override bool Equals(object obj)
    {
        // Any non-version, including null, is unequal.
        if( !(obj is iOSOperatingSystemVersion) )
        {
            return false;
        }
        
        // Uses the overloaded == operator, so equality is by the three parts, not by reference.
        return this == (iOSOperatingSystemVersion)obj;
    }

    public override int GetHashCode()
    {
        // Hashes the same three parts that equality compares, so equal versions hash alike.
        return HashCode.Combine(majorVersion, minorVersion, patchVersion);
    }

    public int CompareTo(iOSOperatingSystemVersion b)
    {
        return Comparison(this, b);
    }
    
    public static int Comparison(iOSOperatingSystemVersion a, iOSOperatingSystemVersion b)
    {
        // Null counts as less than any version, and two nulls are equal.
        if( object.ReferenceEquals(b,null) )
        {
            // The null checks use ReferenceEquals, because == on this type would call Comparison
            // again and recurse.
            return object.ReferenceEquals(a,null) ? 0 : 1;
        }
        if( object.ReferenceEquals(a,null) )
        {
            return -1;
        }

        // Parts compare as integers, not text. For example, 14.2.1 against 14.10.0 has equal
        // majors, then 2 < 10 gives -1.
        if( a.majorVersion != b.majorVersion )
        {
            return a.majorVersion > b.majorVersion ? 1 : -1;
        }
        if( a.minorVersion != b.minorVersion )
        {
            return a.minorVersion > b.minorVersion ? 1 : -1;
        }
        if( a.patchVersion != b.patchVersion )
        {
            return a.patchVersion > b.patchVersion ? 1 : -1;
        }

        return 0;
    }
    
    public static bool operator <(iOSOperatingSystemVersion a, iOSOperatingSystemVersion b)
    {
        return Comparison(a, b) < 0;
    }

    public static bool operator >(iOSOperatingSystemVersion a, iOSOperatingSystemVersion b)
    {
        return Comparison(a, b) > 0;
    }

    /// <summary>
    /// Two null operands count as equal, since Comparison returns 0 for them.
    /// </summary>
    public static bool operator ==(iOSOperatingSystemVersion a, iOSOperatingSystemVersion b)
    {
        return Comparison(a, b) == 0;
    }
    
    public static bool operator !=(iOSOperatingSystemVersion a, iOSOperatingSystemVersion b)
    {
        return Comparison(a, b) != 0;
    }

    public static bool operator <=(iOSOperatingSystemVersion a, iOSOperatingSystemVersion b)
    {
        return Comparison(a, b) <= 0;
    }

    public static bool operator >=(iOSOperatingSystemVersion a, iOSOperatingSystemVersion b)
    {
        return Comparison(a, b) >= 0;
    }
}
