/*
 * Holds one mission's data as plain fields behind get/set properties, with no logic of its own, so
 * any checks or progress updates happen in the code that reads and writes it.
 */
using System.Collections.Generic;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interface.Popups.Helper;
using UnityEngine;
using UnityEngine.Events;
public class Mission 
{
    MissionType type;
    public MissionType Type { get => type; set => type = value; }
    /// <summary>
    /// Starts as an empty list, so it is not null until a setter assigns null; the getter returns
    /// this same list, so caller edits change the mission.
    /// </summary>
    List<int> targetId = new List<int>();
    public List<int> TargetId { get => targetId; set => targetId = value; }
    List<string> targetName = new List<string>();
    public List<string> TargetName { get => targetName; set => targetName = value; }
    float value;
    public float Value { get => value; set => this.value = value; }
    /// <summary>
    /// Nothing here compares this with Value or clamps it.
    /// </summary>
    float currentValue;
    bool active;
    /// <summary>
    /// Active and Completed are set independently; nothing here stops both from being true.
    /// </summary>
    public bool Active { get => active; set => active = value; }
    bool completed;
    public bool Completed { get => completed; set => completed = value; }
    string title;
    public string Title { get => title; set => title = value; }
    string description;
    public string Description { get => description; set => description = value; }

    public float CurrentValue { get => currentValue; set => currentValue = value; }
}
