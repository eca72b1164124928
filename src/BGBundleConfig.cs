/*
 * Serializable settings: BGSet pairs a scrolling layer with its scrolling objects, and
 * BGBundleConfig names bundles, collections, layer and objects as strings.
 */
using System;

[Serializable]
public class BGSet
{
    public ScrollingLayer bgLayer;

    public ScrollingObject[] bgObjects;
}

[Serializable]
public class BGBundleConfig {

    public string bundleName;

    public string lowQuality_bundleName;

    public string[] collections;

    public string bgLayerName;

    public string[] bgObjectNames;
}
