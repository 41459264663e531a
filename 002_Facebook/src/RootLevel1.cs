/*
 * Context that exposes the country and loading models to the Level1 view, which binds through it.
 */
using EZData;
using UnityEngine;

public class RootLevel1 : Context
{
    public RootLevel1(CountryModel country, LoadingModel loading)
    {
        this.Country = country;
        this.Loading = loading;
    }

    public CountryModel Country { get; set; }

    public LoadingModel Loading { get; set; }
}
