/*
 * Holds one note's grid position and pitch, set at construction, its default velocity and length,
 * and play and end times that Schedule fills in later.
 */
using UnityEngine;

public class MS_Note {

    public double playTime;
    public int position;
    public int pitch = 60; //60 for middle C
    public float velocity = 1;
    public float length = 0.2f;
    public double endTime;

    public MS_Note(int _position, int _pitch)
    {
        position = _position;
        pitch = _pitch;
    }

    public void Schedule(double _playTime, double _endTime)
    {
        playTime = _playTime;
        endTime = _endTime;
    }
}
