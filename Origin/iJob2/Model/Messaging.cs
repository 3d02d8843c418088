/*
 * Registers the inbound template translations on the inbound client, each linking a template name
 * to the message number that GetMessageNoFromMessageType gives for a message type, and each with
 * TranslateAction.Submit. It relies on the class's shared _clientList and InboundClientIndex to
 * pick the client that receives every registration. Registration runs in a fixed order, so each
 * translation's ID depends on its position. The method returns true when every registration
 * completes, and otherwise passes the exception to Failure and returns its result.
 */
using Origin.iSite.Messaging;
using System;
using System.Collections.Generic;

namespace Origin.iJob2.Model
{
    public partial class Messaging
    {
        #region Inbound Messaging

        // Inbound Missive Mapping Functions

        private bool CreateInboundMessageTranslations()
        {
            // IDs start at 1, and the postfix increment moves to the next value after each use:
            // the first translation gets 1, the second 2, and the twenty-fifth, the last, gets 25.
            // Inserting or reordering a line shifts the ID of every translation after it.
            int translationID = 1;

            // An exception from any lookup or add skips all the registrations after it. The catch
            // removes nothing, so translations added before the failure are not taken back here.
            try
            {
                // Every call takes the same shape: the inbound client, the next ID, a display
                // name, the message number looked up for the type, a literal 0 and the Submit
                // action. Only the name and the message type differ from line to line.
                _clientList[InboundClientIndex].AddTemplateTranslation(new TemplateTranslation(translationID++, "iJob2 New Job Item", GetMessageNoFromMessageType(IMNumbers.JobItem), 0, TranslateAction.Submit));
                _clientList[InboundClientIndex].AddTemplateTranslation(new TemplateTranslation(translationID++, "iJob2 New List", GetMessageNoFromMessageType(IMNumbers.List), 0, TranslateAction.Submit));
                _clientList[InboundClientIndex].AddTemplateTranslation(new TemplateTranslation(translationID++, "iJob2 New Job", GetMessageNoFromMessageType(IMNumbers.Job), 0, TranslateAction.Submit));
                _clientList[InboundClientIndex].AddTemplateTranslation(new TemplateTranslation(translationID++, "iJob2 Update Group", GetMessageNoFromMessageType(IMNumbers.Group), 0, TranslateAction.Submit));
                _clientList[InboundClientIndex].AddTemplateTranslation(new TemplateTranslation(translationID++, "iJob2 Update Abort Reason", GetMessageNoFromMessageType(IMNumbers.AbortReason), 0, TranslateAction.Submit));
                _clientList[InboundClientIndex].AddTemplateTranslation(new TemplateTranslation(translationID++, "iJob2 Update Job Template", GetMessageNoFromMessageType(IMNumbers.JobTemplate), 0, TranslateAction.Submit));
                _clientList[InboundClientIndex].AddTemplateTranslation(new TemplateTranslation(translationID++, "iJob2 Close Job Action", GetMessageNoFromMessageType(IMNumbers.CloseJobAction), 0, TranslateAction.Submit));
                _clientList[InboundClientIndex].AddTemplateTranslation(new TemplateTranslation(translationID++, "iJob2 Remove Job Template", GetMessageNoFromMessageType(IMNumbers.RemoveJobTemplate), 0, TranslateAction.Submit));
                // Versioned variants such as V01 get their own entries with their own message
                // types and IDs, alongside the unversioned ones. They do not replace those
                // entries.
                _clientList[InboundClientIndex].AddTemplateTranslation(new TemplateTranslation(translationID++, "iJob2 New List V01", GetMessageNoFromMessageType(IMNumbers.ListV01), 0, TranslateAction.Submit));
                _clientList[InboundClientIndex].AddTemplateTranslation(new TemplateTranslation(translationID++, "iJob2 New Job V01", GetMessageNoFromMessageType(IMNumbers.JobV01), 0, TranslateAction.Submit));
                _clientList[InboundClientIndex].AddTemplateTranslation(new TemplateTranslation(translationID++, "iJob2 Update Job Template V01", GetMessageNoFromMessageType(IMNumbers.JobTemplateV01), 0, TranslateAction.Submit));
                _clientList[InboundClientIndex].AddTemplateTranslation(new TemplateTranslation(translationID++, "iJob2 Update Settings", GetMessageNoFromMessageType(IMNumbers.UpdateSettings), 0, TranslateAction.Submit));
                _clientList[InboundClientIndex].AddTemplateTranslation(new TemplateTranslation(translationID++, "iJob2 Job Form", GetMessageNoFromMessageType(IMNumbers.JobForm), 0, TranslateAction.Submit));
                _clientList[InboundClientIndex].AddTemplateTranslation(new TemplateTranslation(translationID++, "iJob2 Nonconf. Causes", GetMessageNoFromMessageType(IMNumbers.NonconfCause), 0, TranslateAction.Submit));
                _clientList[InboundClientIndex].AddTemplateTranslation(new TemplateTranslation(translationID++, "iJob2 Nonconf. Resps.", GetMessageNoFromMessageType(IMNumbers.NonconfResp), 0, TranslateAction.Submit));
                _clientList[InboundClientIndex].AddTemplateTranslation(new TemplateTranslation(translationID++, "iJob2 Action Priorities", GetMessageNoFromMessageType(IMNumbers.ActionPriorities), 0, TranslateAction.Submit));
                _clientList[InboundClientIndex].AddTemplateTranslation(new TemplateTranslation(translationID++, "iJob2 New List V02", GetMessageNoFromMessageType(IMNumbers.ListV02), 0, TranslateAction.Submit));
                _clientList[InboundClientIndex].AddTemplateTranslation(new TemplateTranslation(translationID++, "iJob2 New Job V02", GetMessageNoFromMessageType(IMNumbers.JobV02), 0, TranslateAction.Submit));
                _clientList[InboundClientIndex].AddTemplateTranslation(new TemplateTranslation(translationID++, "iJob2 Update Job Template V02", GetMessageNoFromMessageType(IMNumbers.JobTemplateV02), 0, TranslateAction.Submit));
                // Not every type has every version: Job and Job Template reach V03 here, while
                // List stops at V02.
                _clientList[InboundClientIndex].AddTemplateTranslation(new TemplateTranslation(translationID++, "iJob2 New Job V03", GetMessageNoFromMessageType(IMNumbers.JobV03), 0, TranslateAction.Submit));
                _clientList[InboundClientIndex].AddTemplateTranslation(new TemplateTranslation(translationID++, "iJob2 Update Job Template V03", GetMessageNoFromMessageType(IMNumbers.JobTemplateV03), 0, TranslateAction.Submit));
                _clientList[InboundClientIndex].AddTemplateTranslation(new TemplateTranslation(translationID++, "iJob2 Basic List Item", GetMessageNoFromMessageType(IMNumbers.BasicListItem), 0, TranslateAction.Submit));
                _clientList[InboundClientIndex].AddTemplateTranslation(new TemplateTranslation(translationID++, "iJob2 New Job Item V01", GetMessageNoFromMessageType(IMNumbers.JobItemV01), 0, TranslateAction.Submit));
                _clientList[InboundClientIndex].AddTemplateTranslation(new TemplateTranslation(translationID++, "iJob2 Basic List Item V01", GetMessageNoFromMessageType(IMNumbers.BasicListItemV01), 0, TranslateAction.Submit));
                // This is the last registration and the twenty-fifth, so it receives ID 25.
                _clientList[InboundClientIndex].AddTemplateTranslation(new TemplateTranslation(translationID++, "iJob2 Update Job Template V04", GetMessageNoFromMessageType(IMNumbers.JobTemplateV04), 0, TranslateAction.Submit));

                // True is reached only after all twenty-five calls have finished without throwing.
                return true;
            }
            catch (Exception ex)
            {
                // The method name is passed as a prefix so the failure record shows where the
                // exception came from. Whatever Failure returns becomes the method's result.
                return Failure("CreateInboundMessageTranslations(): ", ex);
            }
        }
        #endregion
    }
}
