/*
 * xUnit tests for Conversion that check the float and 32-bit register-pair conversions under all
 * four byteswap and wordswap settings, bool packing into one register and bool/register mapping.
 * Expected registers come from shared tables, so each read test and its write test check the same
 * layout in both directions. Each input carries a leading filler value with a start of 1, so the
 * filler must be skipped.
 */
using Xunit;

namespace ShortBus.Tests
{
    public class ConversionTests
    {
        // 1.5f is 0x3FC00000 and -2.0f is 0xC0000000, as two registers each under the four swap flags.
        public static TheoryData<bool, bool, ushort[]> RealRegisters = new TheoryData<bool, bool, ushort[]>
        {
            { false, false, new ushort[] { 0x0000, 0x3FC0, 0x0000, 0xC000 } },
            { false, true, new ushort[] { 0x3FC0, 0x0000, 0xC000, 0x0000 } },
            { true, false, new ushort[] { 0x0000, 0xC03F, 0x0000, 0x00C0 } },
            { true, true, new ushort[] { 0xC03F, 0x0000, 0x00C0, 0x0000 } },
        };

        // 0x12345678 and 0xAABBCCDD as two registers each under the four swap flags.
        public static TheoryData<bool, bool, ushort[]> DIntRegisters = new TheoryData<bool, bool, ushort[]>
        {
            { false, false, new ushort[] { 0x5678, 0x1234, 0xCCDD, 0xAABB } },
            { false, true, new ushort[] { 0x1234, 0x5678, 0xAABB, 0xCCDD } },
            { true, false, new ushort[] { 0x7856, 0x3412, 0xDDCC, 0xBBAA } },
            { true, true, new ushort[] { 0x3412, 0x7856, 0xBBAA, 0xDDCC } },
        };

        // 0100101100111011, index 0 first.
        private static readonly bool[] bits =
        {
            false, true, false, false, true, false, true, true,
            false, false, true, true, true, false, true, true,
        };

        /// <summary>
        /// Returns a copy of registers shifted up by one, with 0xFFFF at index 0. The read tests
        /// start at register 1, so the expected values only come out if that filler is skipped.
        /// </summary>
        private static ushort[] AfterOneRegister(ushort[] registers)
        {
            var data = new ushort[registers.Length + 1];
            data[0] = 0xFFFF;
            registers.CopyTo(data, 1);
            return data;
        }

        [Theory]
        [MemberData(nameof(RealRegisters))]
        public void ReadRealTurnsRegisterPairsIntoFloats(bool byteswap, bool wordswap, ushort[] registers)
        {
            // Reads two floats, four registers, starting at register 1 of the five built by
            // AfterOneRegister.
            Assert.Equal(new[] { 1.5f, -2.0f }, Conversion.ReadReal(2, 1, AfterOneRegister(registers), byteswap, wordswap));
        }

        [Theory]
        [MemberData(nameof(RealRegisters))]
        public void WriteRealTurnsFloatsIntoRegisterPairs(bool byteswap, bool wordswap, ushort[] registers)
        {
            // Starts at value 1, so the expected four registers hold only 1.5f and -2.0f and never
            // the leading 9.0f.
            Assert.Equal(registers, Conversion.WriteReal(2, 1, new[] { 9.0f, 1.5f, -2.0f }, byteswap, wordswap));
        }

        [Theory]
        [MemberData(nameof(DIntRegisters))]
        public void ReadDIntTurnsRegisterPairsIntoUnsignedInts(bool byteswap, bool wordswap, ushort[] registers)
        {
            // The same filler layout as the float read, applied to unsigned ints.
            Assert.Equal(new uint[] { 0x12345678, 0xAABBCCDD }, Conversion.ReadDInt(2, 1, AfterOneRegister(registers), byteswap, wordswap));
        }

        [Theory]
        [MemberData(nameof(DIntRegisters))]
        public void WriteDIntTurnsUnsignedIntsIntoRegisterPairs(bool byteswap, bool wordswap, ushort[] registers)
        {
            // The leading 9 is skipped just as 9.0f is in the float write.
            Assert.Equal(registers, Conversion.WriteDInt(2, 1, new uint[] { 9, 0x12345678, 0xAABBCCDD }, byteswap, wordswap));
        }

        [Theory]
        [InlineData(16, false, false, 0xDCD2)]
        [InlineData(16, true, false, 0xD2DC)]
        [InlineData(16, false, true, 0x3B4B)]
        [InlineData(16, true, true, 0x4B3B)]
        [InlineData(5, false, false, 0x0012)]
        [InlineData(12, false, false, 0x0CD2)]
        public void BitPackPacksBoolsIntoOneRegister(int length, bool byteswap, bool orderswap, int expected)
        {
            // Index 0 holds a true filler, so with start 1 it must not set any bit. With no swaps,
            // index 0 is the lowest bit: bits 0-7 (0,1,0,0,1,0,1,1) give 0xD2 and bits 8-15 give
            // 0xDC, so 0xDCD2. Length 5 keeps only bits 1 and 4, 0x0012. Orderswap reverses bit
            // order within each byte, giving 0x3B4B.
            var data = new bool[17];
            data[0] = true;
            bits.CopyTo(data, 1);
            Assert.Equal(expected, Conversion.BitPack(1, data, (ushort)length, byteswap, orderswap));
        }

        [Theory]
        [InlineData(false, false, 0xDCD2)]
        [InlineData(true, false, 0xD2DC)]
        [InlineData(false, true, 0x3B4B)]
        [InlineData(true, true, 0x4B3B)]
        public void BitUnpackUnpacksOneRegisterIntoSixteenBools(bool byteswap, bool orderswap, int data)
        {
            // Uses the same values as the BitPack cases, so unpacking inverts packing for each
            // flag pair.
            Assert.Equal(bits, Conversion.BitUnpack((ushort)data, byteswap, orderswap));
        }

        [Fact]
        public void IntToBoolIsTrueForAnyValueAboveZero()
        {
            // Count 3 drops the trailing 1, and 0xFFFF maps to true like 1.
            Assert.Equal(new[] { false, true, true }, Conversion.IntToBool(3, new ushort[] { 0, 1, 0xFFFF, 1 }));
        }

        [Fact]
        public void BoolToIntGivesOneOrZero()
        {
            // Count 3 drops the fourth true.
            Assert.Equal(new ushort[] { 1, 0, 1 }, Conversion.BoolToInt(3, new[] { true, false, true, true }));
        }
    }
}
