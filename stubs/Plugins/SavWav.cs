// Replacement of the SavWav community script: turns an AudioClip into a 16-bit PCM WAV file.
using System;
using System.IO;
using System.Text;
using UnityEngine;

public static class SavWav
{
    /// <summary>The whole WAV file: a RIFF header, then the clip's samples (all channels interleaved) as 16-bit PCM.</summary>
    public static byte[] ConvertToBytes(AudioClip clip)
    {
        if (clip == null) throw new ArgumentNullException(nameof(clip));
        int channels = Math.Max(1, clip.channels);
        var samples = new float[clip.samples * channels];
        clip.GetData(samples, 0);

        int dataSize = samples.Length * 2;
        using (var stream = new MemoryStream(44 + dataSize))
        using (var w = new BinaryWriter(stream))
        {
            w.Write(Encoding.ASCII.GetBytes("RIFF"));
            w.Write(36 + dataSize);
            w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
            w.Write(16);
            w.Write((short)1);
            w.Write((short)channels);
            w.Write(clip.frequency);
            w.Write(clip.frequency * channels * 2);
            w.Write((short)(channels * 2));
            w.Write((short)16);
            w.Write(Encoding.ASCII.GetBytes("data"));
            w.Write(dataSize);
            foreach (float s in samples)
            {
                w.Write((short)Math.Round(Math.Clamp(s, -1f, 1f) * short.MaxValue));
            }
            w.Flush();
            return stream.ToArray();
        }
    }

    /// <summary>Writes the bytes to the file, making its folders; ".wav" is added when missing and a
    /// relative path is taken under Application.persistentDataPath. False when the file can't be written.</summary>
    public static bool Save(string filepath, byte[] data)
    {
        if (!filepath.EndsWith(".wav", StringComparison.OrdinalIgnoreCase)) filepath += ".wav";
        string path = Path.IsPathRooted(filepath) ? filepath : Path.Combine(Application.persistentDataPath, filepath);
        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, data);
            return true;
        }
        catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
        {
            Debug.LogWarning("SavWav: could not write " + path + ": " + e.Message);
            return false;
        }
    }
}
