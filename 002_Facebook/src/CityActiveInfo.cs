/*
 * Serializable pairing of a level number with a list of city id strings.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class CityActiveInfo
{
    public int level;
    public List<string> cityIds = new List<string>();
}
