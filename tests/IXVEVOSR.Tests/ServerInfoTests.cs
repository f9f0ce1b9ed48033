/*
 * Checks the rows that nasServer.Init fills into the static _objData array from registry values
 * and WMI, first for the seeded R1 server and then for an R2 server. Each test starts with
 * Host.Ensure and the NAS ROM. The R2 test reseeds the registry and restores R1 in a finally so
 * other tests find the usual values.
 */
using System;
using IXVEVO.SR.serverInfo;
using IXVEVO.SR.Stubs;
using Xunit;

namespace IXVEVOSR.Tests
{
    /// <summary>The server rows of the start-up window, from the registry and WMI.</summary>
    public class ServerInfoTests
    {
        public ServerInfoTests() { Host.Ensure(); Host.Rom(Host.NasRom); }

        [Fact]
        public void R1ServerRows()
        {
            nasServer.Init();
            Assert.Equal("IXVEVO Storage Server 200 Build 3.2.1", nasServer._objData[0].strKey);
            Assert.Equal("Windows Storage Server 2003", nasServer._objData[1].strKey);
            // The edition row keeps its trailing " ;" exactly as built.
            Assert.Equal("Standard Edition ;", nasServer._objData[1].strData);
            Assert.Equal("IXVEVO Storage Server WebUI", nasServer._objData[2].strKey);
            Assert.Equal("3.5.0.12", nasServer._objData[2].strData);
            Assert.Equal("6.1", nasServer._objData[3].strData);
            Assert.Equal("v3.5", nasServer._objData[4].strData);
            // Row 5 starts with the processor count followed by a space.
            Assert.StartsWith(Environment.ProcessorCount + " ", nasServer._objData[5].strData);
            Assert.EndsWith(" MB", nasServer._objData[6].strData);
            // Row 7 is expected to be empty on this machine.
            Assert.Equal("", nasServer._objData[7].strData);
            Assert.Equal("Services for NFS:", nasServer._objData[4].strDefaultKey);
        }

        [Fact]
        public void R2ServerRows()
        {
            RegistrySeed.Seed("R2", true);
            try
            {
                // ServerType reads the reseeded registry and answers "R2" before Init runs.
                Assert.Equal("R2", nasServer.ServerType());
                nasServer.Init();
                Assert.Equal("IXVEVO Storage Server 500", nasServer._objData[0].strKey);
                Assert.Equal("Windows Storage Server 2003 R2 (); Standard Edition", nasServer._objData[1].strKey);
                Assert.Equal("v2.1.0.0", nasServer._objData[2].strData);
                Assert.Equal("6.1", nasServer._objData[3].strData);
                // On R2, row 4 has no data and its default key names the updater version.
                Assert.Equal("", nasServer._objData[4].strData);
                Assert.Equal("NAS Updater Version", nasServer._objData[4].strDefaultKey);
            }
            finally
            {
                RegistrySeed.Seed("R1", true);
            }
        }
    }
}
