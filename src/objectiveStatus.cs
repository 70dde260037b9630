/*
 * Plain holder for an objective's name, counter text and boolean status. The constructor assigns
 * through the properties, which only read and write the backing fields.
 */
using UnityEngine;

public class objectiveStatus
{
    string _objName;
    string _objCounter;
    bool _objStatus;

    public objectiveStatus(string objName, string objCounter, bool objStatus)
    {
        this.objName = objName;
        this.objCounter = objCounter;
        this.objStatus = objStatus;
    }

    public string objName
    {
        get { return _objName; }
        set { _objName = value; }
    }

    public string objCounter
    {
        get { return _objCounter; }
        set { _objCounter = value; }
    }

    public bool objStatus
    {
        get { return _objStatus; }
        set { _objStatus = value; }
    }
}
