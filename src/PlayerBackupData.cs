/*
 * Empty class whose constructor sets nothing and which holds no data.
 */
using RaceCentral.Azure.Models;

public class PlayerBackupData
{
    public PlayerBackupData()
    {

    }
}
