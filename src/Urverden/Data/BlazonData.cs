/*
 * Serializable record pairing a mask file with a list of texture files.
 */
using UnityEngine;

namespace Urverden.Data {
public class BlazonData : SerializedData.BaseData {

    public string maskFile;
    public string[] textureFiles;

}
}
