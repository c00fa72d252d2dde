/*
 * Serializable knife state: a sold flag and an ads count, grouped eight per array.
 */
using System;


[Serializable]
public class KnifeParam
{
    public bool isSell;
    public int adsCount;
}


[Serializable]
public class KnifeParamArray
{
    public KnifeParam[] knifeParams = new KnifeParam[8];
}
