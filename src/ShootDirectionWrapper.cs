using System.IO;
using UnityEngine;

public class ShootDirectionWrapper
{
    public Vector3 Position;
    public Quaternion Direction;

    public ShootDirectionWrapper(Vector3 position, Quaternion direction)
    {
        Position = position;
        Direction = direction;
    }

    /// <summary>
    /// Reads the 28 bytes that NetworkPlayer.HandleShooting writes: position x, y, z, then the
    /// direction x, y, z, w.
    /// </summary>
    public ShootDirectionWrapper(byte[] payload)
    {
        using (BinaryReader r = new BinaryReader(new MemoryStream(payload)))
        {
            Position = new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
            Direction = new Quaternion(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
        }
    }
}
