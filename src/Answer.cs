/*
 * Serializable record whose public Name field stores an answer's name for serialization.
 */
using System;
using JsonFx.Json;

[Serializable]
public class Answer {
    public string Name;
}
