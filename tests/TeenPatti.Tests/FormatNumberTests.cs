// FormatNumberToMini.FormatNumber: chips shown with three significant digits, as thousands, lakhs (L) or crores (Cr).
using System.Globalization;
using Xunit;

public class FormatNumberTests
{
    [Fact]
    public void ChipFormats()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Assert.Equal("999", FormatNumberToMini.FormatNumber(999));
        Assert.Equal("1,230", FormatNumberToMini.FormatNumber(1234));
        Assert.Equal("65,000", FormatNumberToMini.FormatNumber(65000));
        Assert.Equal("99,900", FormatNumberToMini.FormatNumber(99999));       // below a lakh
        Assert.Equal("1 L", FormatNumberToMini.FormatNumber(100000));        // a lakh
        Assert.Equal("1.23 L", FormatNumberToMini.FormatNumber(123456));
        Assert.Equal("99.9 L", FormatNumberToMini.FormatNumber(9999999));    // below a crore
        Assert.Equal("1 Cr", FormatNumberToMini.FormatNumber(10000000));     // a crore
        Assert.Equal("12.3 Cr", FormatNumberToMini.FormatNumber(123456789));
    }
}
