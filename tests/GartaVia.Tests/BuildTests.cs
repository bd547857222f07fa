using System.Linq;
using System.Reflection;
using Xunit;

namespace GartaVia.Tests
{
    public class BuildTests
    {
        [Fact]
        public void AssemblyCarriesTheCompanyTheInitializerLooksFor()
        {
            var asm = typeof(Soldemex.Legacy.NRecordType).Assembly;
            var company = asm.GetCustomAttributes<AssemblyCompanyAttribute>().Single();
            Assert.Equal("Soldemex Ltd", company.Company);
        }
    }
}
