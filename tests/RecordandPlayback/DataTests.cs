/*
 * Checks the data-driven samples. One test starts the runner program as a separate dotnet process
 * so that it reads its own configuration. The others run through RunnerTests.Run inside the test
 * host, whose configuration differs. The workbook tests call DataFile.ReadCellValue directly with
 * a sheet name and two indices, and expect a COMException for an unknown sheet.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using RecordandPlaybackFramework.Datadriven;
using Xunit;

namespace Tests.RecordandPlayback
{
    /// <summary>
    /// 001's data-driven jobs: App.config, the XML file and the workbook.
    /// </summary>
    [Collection("WebAii")]
    public class DataTests
    {
        [Fact]
        public void AppconfigTest_TheRunnerProgram_TypesTheConfiguredName()
        {
            // The runner receives its own path, the test name and the start URL. ArgumentList
            // quotes each one as needed.
            ProcessStartInfo start = new ProcessStartInfo("dotnet")
            {
                ArgumentList = { Path.Combine(AppContext.BaseDirectory, "WebAii.Runner.dll"), "AppconfigTest", "http://www.gmail.com/" },
                RedirectStandardOutput = true
            };
            using Process runner = Process.Start(start);
            string output = runner.StandardOutput.ReadToEnd();
            runner.WaitForExit();

            // The output is used as the assert message, so a failing run shows its whole log.
            Assert.True(runner.ExitCode == 0, output);
            Assert.Contains("Set text 'j.config.user' in [tagname=input, id=Email]", output);
        }

        [Fact]
        public void AppconfigTest_WithoutTheInputdataSection_FailsWithNullReference()
        {
            // The test host's configuration has no INPUTDATA section.
            string output = RunnerTests.Run("AppconfigTest", "http://www.gmail.com/", 1);

            Assert.Contains("FAILED: NullReferenceException", output);
        }

        [Fact]
        public void DataDrivenTest_TypesTheXmlText()
        {
            string output = RunnerTests.Run("DataDrivenTest", "http://www.gmail.com/", 0);

            Assert.Contains("Set text 'j.xml.user' in [tagname=input, id=Email]", output);
        }

        [Fact]
        public void ReadCellValue_GivesCellsAsDisplayed()
        {
            Assert.Equal("j.sheet.user", DataFile.ReadCellValue("Login", 1, 1));
            // A numeric cell comes back as the string "2", as it is displayed, not as a number.
            Assert.Equal("2", DataFile.ReadCellValue("Login", 1, 2));
        }

        [Fact]
        public void ReadCellValue_UnknownSheet_ThrowsComException()
        {
            Assert.Throws<COMException>(() => DataFile.ReadCellValue("Nope", 1, 1));
        }
    }
}
