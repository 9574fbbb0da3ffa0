// Writes the game's three XACT files (sound_lib.xgs, Wave_Bank.xwb, Sound_Bank.xsb) with silent
// sound: every cue the code plays, each one simple sound on a silent 16-bit PCM wave.
// Run once from this folder with `dotnet run MakeSilentXact.cs`; its output is committed.
using System.IO;
using System.Text;

const int SampleRate = 8000;
const string WaveBankName = "Wave_Bank";

// cue name, and whether it is music (a long wave) or an effect (a short one)
var cues = new (string Name, bool Music)[]
{
    ("intro-theme", true), ("menu-theme", true), ("04 Evolution", true),
    ("Incursion_OrientalLevel", true), ("Incursion_CalipsoLevel", true),
    ("beep-02", false), ("beep-03", false), ("beep-04", false), ("beep-06", false),
    ("kaboom", false), ("cross", false), ("capture1", false), ("mine_sweep", false), ("chainsaw", false),
};
// wave 0: two minutes of silence for music, wave 1: a fifth of a second for effects
int[] waveSeconds5 = { 120 * 5, 1 };

// sound_lib.xgs: one category, no variables, RPC curves or DSP presets
using (var w = new BinaryWriter(File.Create("sound_lib.xgs")))
{
    w.Write(Encoding.ASCII.GetBytes("XGSF"));
    w.Write((ushort)0); w.Write((ushort)42); w.Write((ushort)0);   // toolVersion, formatVersion, crc
    w.Write(0u); w.Write(0u); w.Write((byte)1);                     // lastModified, platform
    w.Write((ushort)1); w.Write((ushort)0);                          // categories, variables
    w.Write((ushort)0); w.Write((ushort)0);
    w.Write((ushort)0); w.Write((ushort)0); w.Write((ushort)0);      // rpc, dsp presets, dsp params
    const uint categories = 4 + 2 * 3 + 8 + 1 + 2 * 7 + 4 * 11;
    const uint names = categories + 10;
    uint[] offsets = { categories, names, 0, 0, 0, 0, names, names + 8, names + 8, 0, names + 8 };
    foreach (uint o in offsets) w.Write(o);
    w.Write((byte)0xff); w.Write((ushort)0); w.Write((ushort)0);     // no instance limit, no fades
    w.Write((byte)0); w.Write((ushort)0); w.Write((byte)0xb4); w.Write((byte)1);
    w.Write(Encoding.ASCII.GetBytes("Global\0\0"));
}

// Wave_Bank.xwb: the bank data, one 24-byte metadata entry a wave, then the silent PCM data
using (var w = new BinaryWriter(File.Create("Wave_Bank.xwb")))
{
    const int header = 4 + 4 + 4 + 5 * 8;
    const int bankData = header, bankDataLength = 4 + 4 + 64 + 4 + 4 + 4;
    int metadata = bankData + bankDataLength, metadataLength = 24 * waveSeconds5.Length;
    int data = metadata + metadataLength;
    int[] lengths = new int[waveSeconds5.Length];
    for (int i = 0; i < lengths.Length; i++) lengths[i] = SampleRate / 5 * waveSeconds5[i] * 2;
    int dataLength = 0;
    foreach (int l in lengths) dataLength += l;

    w.Write(Encoding.ASCII.GetBytes("WBND"));
    w.Write(46); w.Write(44);
    w.Write(bankData); w.Write(bankDataLength);
    w.Write(metadata); w.Write(metadataLength);
    w.Write(0); w.Write(0); w.Write(0); w.Write(0);
    w.Write(data); w.Write(dataLength);

    w.Write(0); w.Write(waveSeconds5.Length);
    var name = new byte[64];
    Encoding.ASCII.GetBytes(WaveBankName).CopyTo(name, 0);
    w.Write(name);
    w.Write(24); w.Write(64); w.Write(1);

    // PCM, one channel, the sample rate, block align 2, 16-bit
    uint format = 0u | (1u << 2) | ((uint)SampleRate << 5) | (2u << 23) | (1u << 31);
    int offset = 0;
    for (int i = 0; i < lengths.Length; i++)
    {
        w.Write((lengths[i] / 2) << 4); w.Write(format);
        w.Write(offset); w.Write(lengths[i]); w.Write(0); w.Write(0);
        offset += lengths[i];
    }
    w.Write(new byte[dataLength]);
}

// Sound_Bank.xsb: simple cues only, each with one sound on one wave
using (var w = new BinaryWriter(File.Create("Sound_Bank.xsb")))
{
    var cueNames = new MemoryStream();
    foreach (var cue in cues) cueNames.Write(Encoding.ASCII.GetBytes(cue.Name + "\0"));

    const int header = 4 + 2 * 3 + 4 * 2 + 1 + 2 * 4 + 1 + 2 * 3 + 4 * 10;
    int waveBankNames = header, simpleCues = waveBankNames + 64;
    int names = simpleCues + 5 * cues.Length, sounds = names + (int)cueNames.Length;

    w.Write(Encoding.ASCII.GetBytes("SDBK"));
    w.Write((ushort)0); w.Write((ushort)43); w.Write((ushort)0);
    w.Write(0u); w.Write(0u); w.Write((byte)1);
    w.Write((ushort)cues.Length); w.Write((ushort)0); w.Write((ushort)0);
    w.Write((ushort)cues.Length); w.Write((byte)1);
    w.Write((ushort)cues.Length); w.Write((ushort)cueNames.Length); w.Write((ushort)0);
    int[] offsets = { simpleCues, 0, names, 0, 0, 0, waveBankNames, 0, 0, sounds };
    foreach (int o in offsets) w.Write(o);

    var name = new byte[64];
    Encoding.ASCII.GetBytes(WaveBankName).CopyTo(name, 0);
    w.Write(name);
    for (int i = 0; i < cues.Length; i++) { w.Write((byte)0); w.Write(sounds + 12 * i); }
    w.Write(cueNames.ToArray());
    foreach (var cue in cues)
    {
        w.Write((byte)0); w.Write((ushort)0); w.Write((byte)0xb4);   // one wave, category 0
        w.Write((short)0); w.Write((byte)0); w.Write((ushort)0);
        w.Write((ushort)(cue.Music ? 0 : 1)); w.Write((byte)0);
    }
}
