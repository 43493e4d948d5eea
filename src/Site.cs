/*
 * Overworld site component that holds its SiteData and file name, which OverworldController reads
 * on entry.
 */
using UnityEngine;
using Urverden.Data;

public class Site : MonoBehaviour {

    public SiteData data;
    public string filename;

    public void SetData(SiteData data) {
        this.data = data;
    }

    public void SetFilename(string file) {
        this.filename = file;
    }

}
