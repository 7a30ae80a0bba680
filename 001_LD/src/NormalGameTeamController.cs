/*
 * Adds no members; it is a TeamController under its own type name.
 */
using UnityEngine;

public class NormalGameTeamController : TeamController {

}
