/*
 * Holds uncontrollable affectors and adds nothing to the shared set behaviour.
 */
using UnityEngine;

public class LDAffectorSet_UnControlable : LDAffectorSet
{

}
