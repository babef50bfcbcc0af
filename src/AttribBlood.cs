/*
 * Blood attribute with unbounded base Attrib behaviour and no cap.
 */
using UnityEngine;

public class AttribBlood : Attrib {

    public AttribBlood() : base() {

    }
}
