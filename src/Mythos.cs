/*
 * Holds a numeric id for a mythology record; the constructor does nothing.
 */
using UnityEngine;

public class Mythos {

    public long id;

    public Mythos() {

    }
}
