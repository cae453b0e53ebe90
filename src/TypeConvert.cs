/*
 * Wraps one raw cell value and converts it on demand through System.Convert, so each call parses
 * the stored object again and throws when the value does not fit the target type.
 */
using System;

public class TypeConvert
{
    private object _Value;

    public TypeConvert(object value)
	{
        _Value = value;
	}
    /// <summary>
    /// Only a byte value of 1 counts as true: "1" gives true, "0" or "2" give false, and "true"
    /// throws because it is not a number.
    /// </summary>
    public bool ToBool()
    {
        return Convert.ToByte(_Value) == 1 ? true : false;
    }
    public bool ToBoolean()
    {
        return Convert.ToBoolean(_Value);
    }

    public byte ToByte()
    {
        return Convert.ToByte(_Value);
    }

    public char ToChar()
    {
        return Convert.ToChar(_Value);
    }
    
    public DateTime ToDateTime()
    {
    	return Convert.ToDateTime(_Value);
    }

    public double ToDouble()
    {
        return Convert.ToDouble(_Value);
    }

    public short ToInt16()
    {
        return Convert.ToInt16(_Value);
    }

    public int ToInt32()
    {
        return Convert.ToInt32(_Value);
    }

    public long ToInt64()
    {
        return Convert.ToInt64(_Value);
    }

    public sbyte ToSByte()
    {
        return Convert.ToSByte(_Value);
    }

    public float ToSingle()
    {
        return Convert.ToSingle(_Value);
    }

    public ushort ToUInt16()
    {
        return Convert.ToUInt16(_Value);
    }

    public uint ToUInt32()
    {
        return Convert.ToUInt32(_Value);
    }

    public ulong ToUInt64()
    {
        return Convert.ToUInt64(_Value);
    }

    /// <summary>
    /// This is a cast, not a conversion, so it works only when the stored value is a string or
    /// null.
    /// </summary>
    public override string ToString()
    {
        return (string)_Value;
    }
}
