/*
 * A MissionEnviroment subclass that adds no members of its own.
 */
using UnityEngine;

public class Mission2Controller : MissionEnviroment
{
}
