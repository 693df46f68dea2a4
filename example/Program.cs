using System;
using ShortBus;

// Two floats written to four registers (word-swapped, as many devices send them) and read back.
var floatregisters = Conversion.WriteReal(2, 0, new[] { 1.5f, -2.0f }, false, true);
// With the word swap set, the high word comes first, so 1.5f prints as 0x3FC0, 0x0000.
Console.WriteLine("WriteReal: " + Hex(floatregisters));
// Reads need the same flags as the write, or the halves pair up wrongly.
Console.WriteLine("ReadReal:  " + string.Join(", ", Conversion.ReadReal(2, 0, floatregisters, false, true)));

// The same for two 32-bit unsigned ints.
var intregisters = Conversion.WriteDInt(2, 0, new uint[] { 0x12345678, 70000 });
Console.WriteLine("WriteDInt: " + Hex(intregisters));
Console.WriteLine("ReadDInt:  " + string.Join(", ", Conversion.ReadDInt(2, 0, intregisters)));

// Ten bools packed into one register and unpacked again.
var bools = new[] { true, false, true, true, false, false, false, false, true, true };
var packed = Conversion.BitPack(0, bools, 10);
Console.WriteLine("BitPack:   0x" + packed.ToString("X4"));
Console.WriteLine("BitUnpack: " + string.Join(", ", Conversion.BitUnpack(packed)));

// Register values (coils) to bools and back.
var states = Conversion.IntToBool(3, new ushort[] { 0, 1, 5 });
Console.WriteLine("IntToBool: " + string.Join(", ", states));
// BoolToInt only gives 0 or 1, so the 5 comes back as 1.
Console.WriteLine("BoolToInt: " + string.Join(", ", Conversion.BoolToInt(3, states)));

static string Hex(ushort[] registers)
{
    return string.Join(", ", Array.ConvertAll(registers, r => "0x" + r.ToString("X4")));
}
