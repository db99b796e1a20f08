/*
 * Runs WhatsApp cycles against the HTTP helper. It checks what the API records and what lands in
 * the dated Sent and Not Sent files under PendingWhatsApp. The tests cover template parameters and
 * media ids, and entries with empty, invalid or missing data. They also cover zipping files from
 * earlier days, the multipart upload path of the provider named in the settings, and a run from a
 * copied folder in its own AppDomain. Finally, they cover the update method of ImportXmlData and
 * taking the sender from the sender API.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace ObdaRio.Tests
{
    public class WhatsAppTests : ServiceTest
    {
        /// <summary>
        /// Builds the date part of the Sent and Not Sent file names in dd-MMM-yyyy form, using the
        /// current culture.
        /// </summary>
        private static readonly string Today = DateTime.Today.ToString("dd-MMM-yyyy");

        public WhatsAppTests()
        {
            StartHttpStandIn();
        }

        [Fact]
        public void TextAndImageMessagesReachTheBusinessApiAndStandInSentWithTheirType()
        {
            Settings("WHATSAPP");
            string picture = Path.Combine(Scratch, "picture.png");
            // The file only has to exist and be readable for the upload; the assertions check only
            // that an image id comes back.
            File.WriteAllBytes(picture, new byte[] { 137, 80, 78, 71 });
            // The parameter text holds a comma, quotes and a colon, to check that it passes
            // unchanged into the JSON body and into the Sent file's PARAM1.
            Write("PendingWhatsApp/wa.xml", "<PendingWhatsApp>" + WhatsAppXml("1", "919800000001", "greeting", "text", "<P1>Ann, \"the text\": type</P1><P2>Monday</P2>") +
                  WhatsAppXml("2", "919800000002", "picture", "image", path: picture, fileName: "picture.png") + "</PendingWhatsApp>");

            RunCycle();

            var messages = Records("whatsapp").Select(r => r["message"]).ToList();
            Assert.Equal(2, messages.Count);
            var text = messages.Single(m => (string)m["to"] == "919800000001");
            Assert.Equal("greeting", (string)text["template"]["name"]);
            // P1 and P2 become the first component's text parameters, in order.
            Assert.Equal(new[] { "Ann, \"the text\": type", "Monday" }, text["template"]["components"][0]["parameters"].Select(p => (string)p["text"]));
            var image = messages.Single(m => (string)m["to"] == "919800000002");
            Assert.False(string.IsNullOrEmpty((string)image["template"]["components"][0]["parameters"][0]["image"]["id"]));
            string sent = Read("PendingWhatsApp/Sent/WHATSAPPSent_" + Today + ".xml");
            // Carriage returns are removed so that the check works whatever line endings the XML
            // writer uses; TYPE must come directly after TEMPLATE.
            Assert.Contains("<TEMPLATE>greeting</TEMPLATE>\n    <TYPE>text</TYPE>", sent.Replace("\r", ""));
            Assert.Contains("<TEMPLATE>picture</TEMPLATE>\n    <TYPE>image</TYPE>", sent.Replace("\r", ""));
            Assert.Contains("<PARAM1>Ann, \"the text\": type</PARAM1>", sent);
            Assert.DoesNotContain("<WHATSAPPMSG>", Read("PendingWhatsApp/wa.xml"));
        }

        [Fact]
        public void EmptyInvalidAndFailedMessagesLeaveThePendingFileWithoutStoppingTheOthers()
        {
            Settings("WHATSAPP");
            // Entry 1 has no mobile, entry 2 an invalid one and entry 3 a missing image file; only
            // entry 4 is expected to reach the API.
            Write("PendingWhatsApp/wa.xml", "<PendingWhatsApp>" + WhatsAppXml("1", "", "greeting", "text") + WhatsAppXml("2", "12", "greeting", "text") +
                  WhatsAppXml("3", "919800000003", "picture", "image", path: Path.Combine(Scratch, "absent.png")) +
                  WhatsAppXml("4", "919800000004", "greeting", "text") + "</PendingWhatsApp>");

            RunCycle();

            var message = Assert.Single(Records("whatsapp"));
            Assert.Equal("919800000004", (string)message["message"]["to"]);
            // All entries leave the pending file. Entry 3 is logged in Not Sent, while entry 2
            // appears in neither dated file.
            Assert.DoesNotContain("<WHATSAPPMSG>", Read("PendingWhatsApp/wa.xml"));
            string notSent = Read("PendingWhatsApp/Not Sent/NotSentWHATSAPP_" + Today + ".xml");
            Assert.Contains("<SMSID>3</SMSID>", notSent);
            Assert.DoesNotContain("<SMSID>2</SMSID>", notSent);
            Assert.DoesNotContain("<SMSID>2</SMSID>", Read("PendingWhatsApp/Sent/WHATSAPPSent_" + Today + ".xml"));
        }

        [Fact]
        public void SentAndNotSentFilesOfEarlierDaysAreZipped()
        {
            Settings("WHATSAPP");
            foreach (string folder in new[] { "Sent", "Not Sent" })
            {
                Write("PendingWhatsApp/" + folder + "/old.xml", "<WHATSAPPSent />");
                // Backdating old.xml by two days makes it a file from an earlier day; today.xml
                // keeps today's time and must stay unzipped.
                File.SetLastWriteTime(Path.Combine(Documents, "PendingWhatsApp", folder, "old.xml"), DateTime.Today.AddDays(-2));
                Write("PendingWhatsApp/" + folder + "/today.xml", "<WHATSAPPSent />");
            }

            RunCycle();

            foreach (string folder in new[] { "Sent", "Not Sent" })
            {
                string path = Path.Combine(Documents, "PendingWhatsApp", folder);
                Assert.Equal(new[] { "today.xml" }, Directory.GetFiles(path, "*.xml").Select(Path.GetFileName));
                // Each folder must end up with exactly one zip, and that zip must contain only
                // old.xml.
                using (var zip = System.IO.Compression.ZipFile.OpenRead(Assert.Single(Directory.GetFiles(path, "*.zip"))))
                {
                    Assert.Equal("old.xml", Assert.Single(zip.Entries).Name);
                }
            }
        }

        [Fact]
        public void TatateleDocumentGoesThroughTheMultipartUpload()
        {
            // With this provider, media is uploaded first. The document and the audio file are
            // uploaded and their messages sent, while the absent file ends up in Not Sent.
            Settings("WHATSAPP", provider: "TATATELE");
            string document = Path.Combine(Scratch, "invoice.pdf");
            File.WriteAllText(document, "%PDF-1.4 invoice");
            string audio = Path.Combine(Scratch, "song.mp3");
            File.WriteAllText(audio, "ID3");
            Write("PendingWhatsApp/wa.xml", "<PendingWhatsApp>" + WhatsAppXml("1", "919800000001", "invoice", "document", "<P1>42</P1>", document, "invoice.pdf") +
                  WhatsAppXml("3", "919800000003", "tune", "audio", "<P1>1</P1>", audio, "song.mp3") +
                  WhatsAppXml("2", "919800000002", "invoice", "document", "<P1>43</P1>", Path.Combine(Scratch, "absent.pdf"), "absent.pdf") + "</PendingWhatsApp>");

            RunCycle();

            AssertClosed(document);
            AssertClosed(audio);
            var uploads = Records("tatatele-media");
            Assert.Equal(2, uploads.Count);
            // Records keeps file order, so the first upload and the first message belong to entry
            // 1.
            var upload = uploads[0];
            Assert.Equal("invoice.pdf", (string)upload["filename"]);
            var messages = Records("tatatele");
            Assert.Equal(2, messages.Count);
            var message = messages[0]["message"];
            // This provider receives the number with a leading +.
            Assert.Equal("+919800000001", (string)message["to"]);
            // The id returned by the upload goes into the first component, and the P1 text into
            // the second.
            Assert.Equal((string)upload["id"], (string)message["template"]["components"][0]["parameters"][0]["document"]["id"]);
            Assert.Equal("42", (string)message["template"]["components"][1]["parameters"][0]["text"]);
            Assert.Contains("<TYPE>document</TYPE>", Read("PendingWhatsApp/Sent/WHATSAPPSent_" + Today + ".xml"));
            Assert.Contains("<SMSID>2</SMSID>", Read("PendingWhatsApp/Not Sent/NotSentWHATSAPP_" + Today + ".xml"));
        }

        [Fact]
        public void SentMessageIsRecordedAsSentWhenTheServiceFolderNameHoldsNot()
        {
            Settings("WHATSAPP");
            Write("PendingWhatsApp/wa.xml", "<PendingWhatsApp>" + WhatsAppXml("1", "919800000001", "greeting", "text") + "</PendingWhatsApp>");
            // The whole build output folder is copied into Scratch/Notes, so this run's base
            // folder has a name that contains "Not".
            string folder = Path.Combine(Scratch, "Notes");
            CopyFolder(Path.GetDirectoryName(Documents), folder);
            // The new AppDomain's ApplicationBase is the copy, and the output is then read from
            // the copy's Documents folder.
            AppDomain domain = AppDomain.CreateDomain("Notes", null, new AppDomainSetup { ApplicationBase = folder });

            // DoCallBack gets a static method, so no test instance has to cross into the new
            // domain.
            domain.DoCallBack(RunCycleInItsDomain);
            AppDomain.Unload(domain);

            // The entry must be recorded as sent even though the folder path contains "Not", as
            // "Not Sent" does.
            Assert.Contains("<SMSID>1</SMSID>", File.ReadAllText(Path.Combine(folder, "Documents/PendingWhatsApp/Sent/WHATSAPPSent_" + Today + ".xml")));
        }

        private static void RunCycleInItsDomain()
        {
            new ObdaRioService();
        }

        [Fact]
        public void UpdateChangesTheEntryOfAPendingWhatsAppFile()
        {
            Write("PendingWhatsApp/wa.xml", "<PendingWhatsApp>" + WhatsAppXml("1", "919800000001", "greeting", "text") + "</PendingWhatsApp>");

            // Called directly, with no cycle and no Settings. The file is named relative to
            // Documents and without .xml, and the entry is picked by ID 1.
            Assert.True(new ImportXmlData().updateWHATSAPPXmlNode("PendingWhatsApp/wa", new PendingWHATSAPP { ID = "1", Mobile = "919800000009", Template = "greeting" }));

            Assert.Contains("<MOBILE>919800000009</MOBILE>", Read("PendingWhatsApp/wa.xml"));
        }

        [Fact]
        public void SenderReadFromTheSenderApi()
        {
            // APIBASEDSENDER is 1 and the Credentials endpoint is unreachable, so a recorded
            // message with the namespace shows that the sender came from FETCHSENDERAPI.
            Settings("WHATSAPP", apiBasedSender: "1", credentialsEndpoint: "http://localhost:1/nowhere");
            Write("PendingWhatsApp/wa.xml", "<PendingWhatsApp>" + WhatsAppXml("1", "919800000001", "greeting", "text") + "</PendingWhatsApp>");

            RunCycle();

            Assert.Equal("obdario_namespace", (string)Assert.Single(Records("whatsapp"))["message"]["template"]["namespace"]);
        }
    }
}
