/*
 * Adds no behaviour of its own; everything comes from ArenaBot.
 */
using System;
using UnityEngine;

[Serializable]
public class Slave : ArenaBot
{
    public Slave()
    {
    }
}
