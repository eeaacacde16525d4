using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using KeyLibrary;
using KeyLibrary.New;
using Serilog.Core;
using Xunit;

namespace Da.Tests
{
    // The licence check stays in force: every answer here refuses, and no test makes a key.
    public class LicensingTests
    {
        class RefusingDependencies : ILicensingDependencies
        {
            public ReadLicenseFileResult File = new ReadLicenseFileResult(false, null, null);
            public ActivationKeysResult ActivationAnswer = new ActivationKeysResult(403, "licence refused", null, null, null);
            public readonly List<string> PostedKeys = new List<string>();
            public readonly List<string> WrittenFiles = new List<string>();

            public DateTime NowUtc => new DateTime(2026, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            public bool OpenUrl(string url) => false;
            public Task<ActivationKeysResult> PostToActivationKeys(string name, string email, string licenseKey, CancellationToken token)
            {
                PostedKeys.Add(licenseKey);
                return Task.FromResult(ActivationAnswer);
            }
            public Task<WasKeyRenewedResult> PostToWasKeyRenewed(string expiredLicenseKey, CancellationToken token) =>
                Task.FromResult(new WasKeyRenewedResult(404, "not renewed", null, null, null, null, null, null));
            public string ReadClipboard() => null;
            public ReadLicenseFileResult ReadLicenseFile() => File;
            public bool WriteClipboard(string contents) => false;
            public bool WriteLicenseFile(string contents)
            {
                WrittenFiles.Add(contents);
                return true;
            }
        }

        static (LicensingVM vm, List<bool> completions) make(RefusingDependencies deps)
        {
            var completions = new List<bool>();
            var vm = new LicensingVM(new ProductInfo(Products.SDA, "Test App"), deps, Logger.None, completions.Add);
            vm.Init();
            return (vm, completions);
        }

        [Fact]
        public void NoKeyFile_KeyEnteredInDialog_IsRefusedAndNothingInstalled()
        {
            var deps = new RefusingDependencies();
            var (vm, completions) = make(deps);
            Assert.Null(vm.ActiveLicenseKey);
            Assert.Contains("Test App", vm.Message);

            vm.Key = "  entered.key.text.0.100 ";
            vm.Name = "Someone";
            vm.Email = "someone@test.example";
            vm.ActivateCommand.Execute(null);

            Assert.Equal(new[] { "entered.key.text.0.100" }, deps.PostedKeys);
            Assert.Null(vm.ActiveLicenseKey);
            Assert.Contains("licence refused", vm.Message);
            Assert.Empty(deps.WrittenFiles);
            Assert.Empty(completions);
            Assert.False(vm.HasPendingOperation);
        }

        public static IEnumerable<object[]> NonActivatingAnswers => new[]
        {
            // unreachable service (what the .example address gives)
            new object[] { new ActivationKeysResult(500, null, null, null, new Exception("no such host")), "could not be reached" },
            // an activating-shaped answer whose activation does not read as one
            new object[] { new ActivationKeysResult(200, null, "not an activation", "id", null), "invalid activation" },
        };

        [Theory]
        [MemberData(nameof(NonActivatingAnswers))]
        public void ServiceAnswerThatDoesNotActivate_LeavesNoActiveKey(ActivationKeysResult answer, string message)
        {
            var deps = new RefusingDependencies { ActivationAnswer = answer };
            var (vm, completions) = make(deps);
            vm.Key = "entered.key.text.0.100";
            vm.ActivateCommand.Execute(null);

            Assert.Null(vm.ActiveLicenseKey);
            Assert.Contains(message, vm.Message);
            Assert.Empty(deps.WrittenFiles);
            Assert.Empty(completions);
        }

        public static IEnumerable<object[]> UnusableKeyFiles => new[]
        {
            new object[] { new ReadLicenseFileResult(true, new IOException("access denied"), null), "access denied" },
            new object[] { new ReadLicenseFileResult(true, null, "not an activation"), "not valid" },
            // a bare key's form is not what the activation service answers
            new object[] { new ReadLicenseFileResult(true, null, "a.b.c.d.e"), "not valid" },
            new object[] { new ReadLicenseFileResult(true, null, ""), "not valid" },
        };

        [Theory]
        [MemberData(nameof(UnusableKeyFiles))]
        public void KeyFileThatIsNoActivation_LeavesNoActiveKey(ReadLicenseFileResult file, string message)
        {
            var deps = new RefusingDependencies { File = file };
            var (vm, completions) = make(deps);

            Assert.Null(vm.ActiveLicenseKey);
            Assert.Contains(message, vm.Message);
            Assert.Empty(deps.PostedKeys);
            Assert.Empty(completions);
        }

        [Theory]
        [InlineData("a.b.c.d", BadKeyException.Reasons.BadStructure)]
        [InlineData("a.1.1.1.100.1", BadKeyException.Reasons.BadStructure)]
        [InlineData("a..1.1.100", BadKeyException.Reasons.BadStructure)]
        [InlineData("a.zz.1.1.100", BadKeyException.Reasons.BadChecksum)]
        [InlineData("a.1.1.1.100", BadKeyException.Reasons.BadChecksum)]
        [InlineData("a.1.1.1.x", BadKeyException.Reasons.BadProperties)]
        public void LicenseKey_RejectsMalformedText(string text, BadKeyException.Reasons reason)
        {
            var ex = Assert.Throws<BadKeyException>(() => new LicenseKey(text));
            Assert.Equal(reason, ex.Reason);
        }
    }
}
