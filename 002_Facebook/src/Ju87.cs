/*
 * An aircraft unit that adds no behaviour of its own to F2_Aircraft.
 */
using UnityEngine;

public class Ju87 : F2_Aircraft {

}
