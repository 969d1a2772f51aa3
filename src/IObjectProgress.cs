/*
 * The progress of a piece of work: its icon, the time passed and the time it takes.
 */
using UnityEngine;

public interface IObjectProgress
{
    Sprite Icon { get; }
    float Time { get; set; }
    float MaxTime { get; }
}
