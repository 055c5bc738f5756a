/*
 * Builds the bundle server URL in Awake by joining a common file-server base with a platform
 * folder. It also holds a list of BundleData rows read from XML, each of which splits its asset
 * names on '|'.
 */
using UnityEngine;
using System.Collections.Generic;
using M_Defines;
using System;


public class BundleManager : MonoSingleton<BundleManager>
{
    private string BundleServerAddPath = "Andriod/";
    string BundleServerURL = string.Empty;

    List<BundleData> listData = new List<BundleData>();

    void Awake()
    {
        BundleServerURL = Common.URL_FILESERVER + BundleServerAddPath;
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    void LoadXMLData()
    {
        listData.Clear();
        // Replaces the cleared list with the parser's result.
        listData = XmlParser.Read<BundleData>(string.Empty, false, false);
    }
}

public class BundleData
{
    string BundleName;
    string Assetnames;
    string[] names;

    public BundleData()
    {

    }

    public void SetUp()
    {
        // Assetnames must be set before SetUp.
        names = Assetnames.Split('|');
    }
}
