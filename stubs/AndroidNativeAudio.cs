// Stand-in for the Android native audio plug-in: logs each sound it is asked to load and play;
// load gives the ids 1, 2, 3 ... in the order of loading, counted anew for each pool.
using UnityEngine;

public static class AndroidNativeAudio
{
    private static int loaded;

    public static void makePool(int maxStreams)
    {
        loaded = 0;
    }

    public static int load(string audioFile)
    {
        loaded++;
        Debug.Log("Audio: loaded " + audioFile + " as " + loaded);
        return loaded;
    }

    public static void play(int fileID, float leftVolume = 1, float rightVolume = 1, int priority = 1, int loop = 0, float rate = 1)
    {
        Debug.Log("Audio: play " + fileID + " rate " + rate);
    }
}
