/*
 * Names the five note sheets: one for the concert and one for each season.
 */
using UnityEngine;

public enum NOTESHEET
{
    ConcertNoteSheet,
    SpringNoteSheet,
    SummerNoteSheet,
    AutumnNoteSheet,
    WinterNoteSheet
}
