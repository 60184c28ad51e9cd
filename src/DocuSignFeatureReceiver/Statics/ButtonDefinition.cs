/*
 * Holds the SharePoint ribbon XML that adds a DocuSign group to the Documents tab. The group
 * contains Send, Sign and View Status buttons and a "More..." flyout with Settings and Credentials
 * entries. Each button names a command, and a CommandUIHandler with the same command name maps it
 * to a JavaScript action and to an enabling script. The ribbon therefore needs those script
 * functions present on the page to act on or enable the buttons.
 */
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using System.Web;
using Microsoft.Office.Server.UserProfiles;
using System.Security.Permissions;

namespace DocuSignFeatureReceiver.Statics
{
    /// <summary>
    /// Only the static string matters; nothing here is per instance.
    /// </summary>
    public class ButtonDefinition
    {
        /// <summary>
        /// The constructor does nothing, and the markup can be read without creating an instance.
        /// </summary>
        public ButtonDefinition() { }

        /// <summary>
        /// The XML uses single-quoted attributes so it fits in a verbatim string without escaping.
        /// The three Scaling entries, at sequences 600, 610 and 620, let the group shrink from
        /// LargeMedium to LargeSmall to Popup as the ribbon narrows. TemplateAlias o1 gives Send
        /// the first slot of the Flexible2 template, and every other button uses o2. Command names
        /// must match exactly between definitions and handlers: there are five buttons and five
        /// handlers, each pairing a CommandAction with an EnabledScript. A new button needs both a
        /// Button and a CommandUIHandler with the same Command.
        /// </summary>
        public static string DS_RIBBON_BUTTON_CREATION_COMMAND = @"
    <CommandUIExtension>
      <CommandUIDefinitions>
        <CommandUIDefinition Location='Ribbon.Documents.Scaling._children'>
            <MaxSize Id='Ribbon.Documents.Scaling.DocuSign.MaxSize'
                     Sequence='600'
                     GroupId='Ribbon.Documents.DocuSign'
                     Size='LargeMedium' />
        </CommandUIDefinition>
        <CommandUIDefinition Location='Ribbon.Documents.Scaling._children'>
          <Scale Id='Ribbon.Documents.Scaling.DocuSign.Scale'
                   Sequence='610'
                   GroupId='Ribbon.Documents.DocuSign'
                   Size='LargeSmall' />
        </CommandUIDefinition>
        <CommandUIDefinition Location='Ribbon.Documents.Scaling._children'>
          <Scale Id='Ribbon.Documents.Scaling.DocuSign.Popup'
                   Sequence='620'
                   GroupId='Ribbon.Documents.DocuSign'
                   Size='Popup' />
        </CommandUIDefinition>
        <CommandUIDefinition
          Location='Ribbon.Documents.Groups._children'>
          <Group
            Id='Ribbon.Documents.DocuSign'
            Sequence='100'
            Description='DocuSign Group'
            Title='DocuSign'
            Template='Ribbon.Templates.Flexible2'>
            <Controls Id='Ribbon.Documents.DocuSign.Controls'>
              <Button Id='Ribbon.Documents.DocuSign.SendWithDocuSignButton'
                      Sequence='10'
                      Command='SendWithDocuSignCommand'
                      Description='Send document(s) for signature with DocuSign'
                      LabelText='Send With DocuSign'
                      Image16by16='/_layouts/images/DocuSignFeatureReceiver/DSIcon16x16.gif'
                      Image32by32='/_layouts/images/DocuSignFeatureReceiver/DSIcon32x32.gif'
                      ToolTipTitle='Send with DocuSign'
                      ToolTipDescription='Click to send the selected document(s) to DocuSign for signature.'
                      TemplateAlias='o1' />
              <Button Id='Ribbon.Documents.DocuSign.SignWithDocuSign'
                      Sequence='20'
                      Command='SignWithDocuSignCommand'
                      Description='Sign documents with DocuSign'
                      LabelText='Sign With DocuSign'
                      Image16by16='/_layouts/images/DocuSignFeatureReceiver/DSIcon16x16.gif'
                      Image32by32='/_layouts/images/DocuSignFeatureReceiver/DSIcon32x32.gif'
                      ToolTipTitle='Sign with DocuSign'
                      ToolTipDescription='Click to sign the selected document(s).'
                      TemplateAlias='o2' />
              <Button Id='Ribbon.Documents.DocuSign.UpdateDocuSignEnvelopeStatusButton'
                      Sequence='30'
                      Command='ViewDocuSignEnvelopeStatusCommand'
                      Description='View DocuSign envelope status'
                      LabelText='View Status'
                      Image16by16='/_layouts/images/DocuSignFeatureReceiver/DSIcon16x16.gif'
                      Image32by32='/_layouts/images/DocuSignFeatureReceiver/DSIcon32x32.gif'
                      ToolTipTitle='View Envelope Status'
                      ToolTipDescription='Click to view the status of DocuSign envelopes.'
                      TemplateAlias='o2' />
              <FlyoutAnchor
                Id='Ribbon.Documents.DocuSign.More'
                Sequence='40'
                ToolTipTitle=''
                ToolTipDescription=''
                LabelText='More...'
                Image16by16='/_layouts/images/DocuSignFeatureReceiver/DSIcon16x16.gif'
                Image32by32='/_layouts/images/DocuSignFeatureReceiver/DSIcon32x32.gif'
                PopulateDynamically='false'
                TemplateAlias='o2'
              >
                <Menu Id='Ribbon.Documents.DocuSign.More' >
                  <MenuSection
                    Id='Ribbon.Documents.DocuSign.More.Section'
                    Sequence='10'
                    DisplayMode='Menu16'>
                    <Controls Id='Ribbon.Documents.DocuSign.More.Controls'>
                      <Button Id='Ribbon.Documents.DocuSign.ResetDocuSignConfigurationButton'
                              Sequence='10'
                              Command='ResetDocuSignConfigurationCommand'
                              Description='Update DocuSign settings and configuration'
                              LabelText='Settings'
                              Image16by16='/_layouts/images/DocuSignFeatureReceiver/DSIcon16x16.gif'
                              Image32by32='/_layouts/images/DocuSignFeatureReceiver/DSIcon32x32.gif'
                              ToolTipTitle='Update DocuSign Settings'
                              ToolTipDescription='Click to delete DocuSign account, user and status records or change the DocuSign environment.'
                              TemplateAlias='o2' />
                      <Button Id='Ribbon.Documents.DocuSign.CredentialsButton'
                              Sequence='20'
                              Command='ManageDocuSignIdentityCommand'
                              Description='Specify DocuSign account/login credentials'
                              LabelText='Credentials'
                              Image16by16='/_layouts/images/DocuSignFeatureReceiver/DSIcon16x16.gif'
                              Image32by32='/_layouts/images/DocuSignFeatureReceiver/DSIcon32x32.gif'
                              ToolTipTitle='Credentials'
                              ToolTipDescription='Click to set or change your DocuSign login credentials.'
                              TemplateAlias='o2' />

                    </Controls>
                  </MenuSection>
                </Menu>
              </FlyoutAnchor>
            </Controls>
          </Group>
        </CommandUIDefinition>
      </CommandUIDefinitions> 
      <CommandUIHandlers>
        <CommandUIHandler Command='SendWithDocuSignCommand'             CommandAction='javascript:docusign_SendWithDocuSign()'          EnabledScript='javascript:docusign_EnableSendWithDocuSign()' />
        <CommandUIHandler Command='SignWithDocuSignCommand'             CommandAction='javascript:docusign_SignWithDocuSign()'          EnabledScript='javascript:docusign_EnableSignWithDocuSign()' />
        <CommandUIHandler Command='ViewDocuSignEnvelopeStatusCommand'   CommandAction='javascript:docusign_ViewEnvelopeStatus()'        EnabledScript='javascript:docusign_EnableViewStatus()' />
        <CommandUIHandler Command='ResetDocuSignConfigurationCommand'   CommandAction='javascript:docusign_resetDocuSignConfiguration()'  EnabledScript='javascript:docusign_EnableResetConfiguration()' />
        <CommandUIHandler Command='ManageDocuSignIdentityCommand'       CommandAction='javascript:docusign_SetCredentials()'              EnabledScript='javascript:docusign_EnableCredentials()' />
      </CommandUIHandlers>
    </CommandUIExtension>";
    }
}
