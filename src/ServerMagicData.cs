/*
 * Holds one magic entry's id and level as unparsed strings.
 */
using UnityEngine;

public class ServerMagicData
{
    public string id;			//fieldgadget_type
    public string lv;			//今のlv
    
}
