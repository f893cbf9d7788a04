#define NUNIT_ENABLED
#define USE_NEW_TOOLBAR
#define USE_NEW_LOG

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
#if USE_NEW_LOG
#endif
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml.Schema;
using System.Xml.Serialization;

#if NUNIT_ENABLED
using NUnit.Framework;
#endif
using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Diagram;
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms.Tools;
using Syncfusion.Windows.Forms.Diagram.Controls;
using Syncfusion.Windows.Forms.Tools.XPMenus;
using Syncfusion.Runtime.Serialization;



namespace CalteZa.Jaltetro
{
    public partial class Jaltetro : System.Windows.Forms.Form
    {
        #region tests

#if NUNIT_ENABLED
        public partial class JaltetroTestFixture
        {
            #region TestMethods

            [Test]
            public void CreateAllSymbols()
            {
                JaltetroSymbol symbol;
                ICollection symbol_names = symbolModelTable.Keys;
                NodeCollection nc = new NodeCollection();
                // create all the symbols
                foreach (string image_name in symbol_names)
                {
                    SymbolModel model = symbolModelTable[image_name] as SymbolModel;
                    if (model == null) return;

                    symbol = CreateSymbol(model.Name);
                    Assert.IsNotNull(symbol);

                    // tone symbol throws an exception because it doesn't have the right number of parameters
                    if (model.Name == "Tone" 
                        || model.Name == "Tone V2"
                        || model.Name.Contains("3204") || symbol.Name.Contains("3208") || symbol.Name.Contains("3308")
						// TAS2Delay is temporarily disabled
                        || symbol.Name.Contains("TAS2Delay"))
                    {
                    }
                    else if (model.Name == "3108 Audio Application")
                    {
                        // insert the app at location 0
                        nc.Insert(0, symbol);
                    }
                    else
                    {
                        nc.Add(symbol);
                    }
                }
                foreach (INode node in nc)
                {
                    symbol = node as JaltetroSymbol;
                    if (symbol == null) return;

                    InsertNodesCmd command = new InsertNodesCmd();
                    command.Nodes.Add(symbol);

                    // locate it a fixed location for now
                    command.Location = new PointF(100, 100);
                    
                    bool flag = docForm.Diagram.Controller.ExecuteCommand(command);
                    Assert.IsTrue(flag, string.Format("{0}: Insert Failed", symbol.Name));

                    // verify it inserted correctly, as per db
                    Component component = GetComponent(symbol.ComponentID);
                    Assert.AreEqual(symbol.Component.Version, component.Version, string.Format("{0} Version", symbol.Name));
                    Assert.AreEqual(symbol.DesignProperties.Count, component.DesignProperties.Count, string.Format("{0} Design Properties", symbol.Name));
                    Assert.AreEqual(symbol.PortsUsed.Count, component.Connectors.Count, string.Format("{0} Connectors", symbol.Name));
                }
            }

            [Test]
            public void PropertyAccessTest()
            {
                // first insert a JaltetroSymbol on the diagram
                JaltetroSymbol symbol = CreateSymbol("3108 Audio Application");
                Assert.IsNotNull(symbol);
                InsertNodesCmd command = new InsertNodesCmd();
                command.Nodes.Add(symbol);
                // locate it a fixed location for now
                command.Location = new PointF(30, 30);
                docForm.Diagram.Controller.ExecuteCommand(command);

                JaltetroSymbol symbol2 = CreateSymbol("3108 SAP In");
                Assert.IsNotNull(symbol2);
                command = new InsertNodesCmd();
                command.Nodes.Add(symbol2);
                // locate it a fixed location for now
                command.Location = new PointF(100, 100);
                docForm.Diagram.Controller.ExecuteCommand(command);

                // retrieve the corresponding component and do a detailed compare
                Component component = GetComponent(symbol2.ComponentID);
                Assert.AreEqual(symbol2.Component.Version, component.Version);
                Assert.AreEqual(symbol2.DesignProperties.Count, component.DesignProperties.Count);
                Assert.AreEqual(symbol2.PortsUsed.Count, component.Connectors.Count);

                JaltetroModel model = docForm.Diagram.Model;
                PropertyAccess propertyAccess = model.PropertyAccess;
                string propertyValue = propertyAccess.GetPropertyValue(symbol2.Name, "OutputChannels");
                Assert.AreEqual("2", propertyValue);
                // now change it
                propertyAccess.SetPropertyValue(symbol2.Name, "OutputChannels", "3");
                propertyValue = propertyAccess.GetPropertyValue(symbol2.Name, "OutputChannels");
                Assert.AreEqual("3", propertyValue);
            }

            [Test]
            public void CreateLinkTest1()
            {
                // insert an app on the diagram
                JaltetroSymbol symbol = CreateSymbol("3108 Audio Application");
                Assert.IsNotNull(symbol);
                InsertNodesCmd command = new InsertNodesCmd();
                command.Nodes.Add(symbol);
                command.Location = new PointF(30, 30);
                docForm.Diagram.Controller.ExecuteCommand(command);

                // insert a source and sink on the diagram
                JaltetroSymbol fromSymbol = CreateSymbol("3108 SAP In");
                Assert.IsNotNull(fromSymbol);
                command = new InsertNodesCmd();
                command.Nodes.Add(fromSymbol);
                command.Location = new PointF(100, 100);
                docForm.Diagram.Controller.ExecuteCommand(command);
                JaltetroSymbol toSymbol = CreateSymbol("3108 SAP Out");
                Assert.IsNotNull(toSymbol);
                command = new InsertNodesCmd();
                command.Nodes.Add(toSymbol);
                command.Location = new PointF(200, 100);
                docForm.Diagram.Controller.ExecuteCommand(command);

                //
                // create the link by sending a LinkCmd
                //

                Port fromPort = null;
                foreach (Port port in fromSymbol.Ports)
                {
                    if (port.Name == "Ch2_Out")
                    {
                        fromPort = port;
                        break;
                    }
                }
                Assert.IsNotNull(fromPort);
                Port toPort = null;
                foreach (Port port in toSymbol.Ports)
                {
                    if (port.Name == "Ch2_In")
                    {
                        toPort = port;
                        break;
                    }
                }
                Assert.IsNotNull(toPort);

                LinkCmd lcommand = new LinkCmd();
                lcommand.Link = (Link)new JaltetroLink(Link.Shapes.Polyline);
                lcommand.SourcePort = fromPort;
                lcommand.TargetPort = toPort;
                docForm.Diagram.Controller.ExecuteCommand(lcommand);

                // now verify that the nodes and ports are hooked up properly
                Assert.AreEqual(docForm.Diagram.Model.Nodes.Count, 4);
                Assert.AreEqual(fromSymbol, lcommand.Link.FromNode);
                Assert.AreEqual(toSymbol, lcommand.Link.ToNode);
                Assert.AreEqual(fromSymbol.PortsUsed["Ch2_Out"], lcommand.Link);
                Assert.AreEqual(toSymbol.PortsUsed["Ch2_In"], lcommand.Link);

                //
                // delete the link
                //

                RemoveNodesCmd removeNodesCmd = new RemoveNodesCmd();
                removeNodesCmd.Nodes.Add(lcommand.Link);
                docForm.Diagram.Controller.ExecuteCommand(removeNodesCmd);
                Assert.AreEqual(docForm.Diagram.Model.Nodes.Count, 3);

                // now verify nodes and ports have been unhooked properly
                Assert.IsNull(fromSymbol.PortsUsed["Ch2_Out"]);
                Assert.IsNull(toSymbol.PortsUsed["Ch2_In"]);
            }

            [Test]
            public void CreateLinkTest2()
            {
                // insert an app on the diagram
                JaltetroSymbol symbol = CreateSymbol("3108 Audio Application");
                Assert.IsNotNull(symbol);
                InsertNodesCmd command = new InsertNodesCmd();
                command.Nodes.Add(symbol);
                command.Location = new PointF(30, 30);
                docForm.Diagram.Controller.ExecuteCommand(command);

                // insert a source and sink on the diagram
                JaltetroSymbol fromSymbol = CreateSymbol("3108 SAP In");
                Assert.IsNotNull(fromSymbol);
                command = new InsertNodesCmd();
                command.Nodes.Add(fromSymbol);
                command.Location = new PointF(100, 100);
                docForm.Diagram.Controller.ExecuteCommand(command);
                JaltetroSymbol toSymbol = CreateSymbol("3108 SAP Out");
                Assert.IsNotNull(toSymbol);
                command = new InsertNodesCmd();
                command.Nodes.Add(toSymbol);
                command.Location = new PointF(200, 100);
                docForm.Diagram.Controller.ExecuteCommand(command);

                //
                // create the link by sending a LinkCmd
                //

                Port fromPort = null;
                foreach (Port port in fromSymbol.Ports)
                {
                    if (port.Name == "Ch2_Out")
                    {
                        fromPort = port;
                        break;
                    }
                }
                Assert.IsNotNull(fromPort);
                Port toPort = null;
                foreach (Port port in toSymbol.Ports)
                {
                    if (port.Name == "Ch2_In")
                    {
                        toPort = port;
                        break;
                    }
                }
                Assert.IsNotNull(toPort);

                LinkCmd lcommand = new LinkCmd();
                lcommand.Link = (Link)new JaltetroLink(Link.Shapes.Polyline);
                lcommand.SourcePort = fromPort;
                lcommand.TargetPort = toPort;
                docForm.Diagram.Controller.ExecuteCommand(lcommand);

                // now verify that the nodes and ports are hooked up properly
                Assert.AreEqual(docForm.Diagram.Model.Nodes.Count, 4);
                Assert.AreEqual(fromSymbol, lcommand.Link.FromNode);
                Assert.AreEqual(toSymbol, lcommand.Link.ToNode);
                Assert.AreEqual(fromSymbol.PortsUsed["Ch2_Out"], lcommand.Link);
                Assert.AreEqual(toSymbol.PortsUsed["Ch2_In"], lcommand.Link);

                //
                // delete the To node
                //

                RemoveNodesCmd removeNodesCmd = new RemoveNodesCmd();
                removeNodesCmd.Nodes.Add(toSymbol);
                docForm.Diagram.Controller.ExecuteCommand(removeNodesCmd);
                Assert.AreEqual(docForm.Diagram.Model.Nodes.Count, 3);

                // then delete the link
                removeNodesCmd.Nodes.Clear();
                removeNodesCmd.Nodes.Add(lcommand.Link);
                docForm.Diagram.Controller.ExecuteCommand(removeNodesCmd);

                // now verify the port unhooking
                Assert.IsNull(fromSymbol.PortsUsed["Ch2_Out"]);

                toSymbol = CreateSymbol("3108 SAP Out");
                Assert.IsNotNull(toSymbol);
                command = new InsertNodesCmd();
                command.Nodes.Add(toSymbol);
                command.Location = new PointF(200, 100);
                docForm.Diagram.Controller.ExecuteCommand(command);

                //
                // recreate the link by sending a LinkCmd
                //

                foreach (Port port in toSymbol.Ports)
                {
                    if (port.Name == "Ch2_In")
                    {
                        toPort = port;
                        break;
                    }
                }
                Assert.IsNotNull(toPort);

                lcommand = new LinkCmd();
                lcommand.Link = (Link)new JaltetroLink(Link.Shapes.Polyline);
                lcommand.SourcePort = fromPort;
                lcommand.TargetPort = toPort;
                docForm.Diagram.Controller.ExecuteCommand(lcommand);

                // now verify that the nodes and ports are hooked up properly
                Assert.AreEqual(docForm.Diagram.Model.Nodes.Count, 4);
                Assert.AreEqual(fromSymbol, lcommand.Link.FromNode);
                Assert.AreEqual(toSymbol, lcommand.Link.ToNode);
                Assert.AreEqual(fromSymbol.PortsUsed["Ch2_Out"], lcommand.Link);
                Assert.AreEqual(toSymbol.PortsUsed["Ch2_In"], lcommand.Link);
            }

            [Test]
            public void CreateInvalidLinkTest1()
            {
                //
                // invalid - channel IDs not matching
                //

                // insert an app on the diagram
                JaltetroSymbol symbol = CreateSymbol("3108 Audio Application");
                Assert.IsNotNull(symbol);
                InsertNodesCmd command = new InsertNodesCmd();
                command.Nodes.Add(symbol);
                command.Location = new PointF(30, 30);
                docForm.Diagram.Controller.ExecuteCommand(command);

                // insert a source and sink on the diagram
                JaltetroSymbol fromSymbol = CreateSymbol("3108 SAP In");
                Assert.IsNotNull(fromSymbol);
                command = new InsertNodesCmd();
                command.Nodes.Add(fromSymbol);
                command.Location = new PointF(100, 100);
                docForm.Diagram.Controller.ExecuteCommand(command);
                JaltetroSymbol toSymbol = CreateSymbol("2-8:1 Mixer");
                Assert.IsNotNull(toSymbol);
                command = new InsertNodesCmd();
                command.Nodes.Add(toSymbol);
                command.Location = new PointF(200, 100);
                docForm.Diagram.Controller.ExecuteCommand(command);

                //
                // create the link by sending a LinkCmd
                //

                Port fromPort = null;
                foreach (Port port in fromSymbol.Ports)
                {
                    if (port.Name == "Ch2_Out")
                    {
                        fromPort = port;
                        break;
                    }
                }
                Assert.IsNotNull(fromPort);
                Port toPort = null;
                foreach (Port port in toSymbol.Ports)
                {
                    if (port.Name == "Ch1_Out")
                    {
                        toPort = port;
                        break;
                    }
                }
                Assert.IsNotNull(toPort);

                LinkCmd lcommand = new LinkCmd();
                lcommand.Link = (Link)new JaltetroLink(Link.Shapes.Polyline);
                lcommand.SourcePort = fromPort;
                lcommand.TargetPort = toPort;
                docForm.Diagram.Controller.ExecuteCommand(lcommand);

                // now verify that nothing was hooked up and no link exists
                Assert.AreEqual(docForm.Diagram.Model.Nodes.Count, 3);
                Assert.IsNull(fromSymbol.PortsUsed["Ch2_Out"]);
                Assert.IsNull(toSymbol.PortsUsed["Ch1_Out"]);
            }

            [Test]
            public void CreateInvalidLinkTest2()
            {
                //
                // having an existing link on the target port
                // the newly created link should replace that existing link
                //

                // insert an app on the diagram
                JaltetroSymbol symbol = CreateSymbol("3108 Audio Application");
                Assert.IsNotNull(symbol);
                InsertNodesCmd command = new InsertNodesCmd();
                command.Nodes.Add(symbol);
                command.Location = new PointF(30, 30);
                docForm.Diagram.Controller.ExecuteCommand(command);

                // insert a source and sink on the diagram
                JaltetroSymbol fromSymbol = CreateSymbol("3108 SAP In");
                Assert.IsNotNull(fromSymbol);
                command = new InsertNodesCmd();
                command.Nodes.Add(fromSymbol);
                command.Location = new PointF(100, 100);
                docForm.Diagram.Controller.ExecuteCommand(command);
                JaltetroSymbol toSymbol = CreateSymbol("3108 SAP Out");
                Assert.IsNotNull(toSymbol);
                command = new InsertNodesCmd();
                command.Nodes.Add(toSymbol);
                command.Location = new PointF(200, 100);
                docForm.Diagram.Controller.ExecuteCommand(command);

                //
                // create the link by sending a LinkCmd
                //

                Port fromPort = null;
                foreach (Port port in fromSymbol.Ports)
                {
                    if (port.Name == "Ch2_Out")
                    {
                        fromPort = port;
                        break;
                    }
                }
                Assert.IsNotNull(fromPort);
                Port toPort = null;
                foreach (Port port in toSymbol.Ports)
                {
                    if (port.Name == "Ch2_In")
                    {
                        toPort = port;
                        break;
                    }
                }
                Assert.IsNotNull(toPort);

                LinkCmd lcommand = new LinkCmd();
                lcommand.Link = (Link)new JaltetroLink(Link.Shapes.Polyline);
                lcommand.SourcePort = fromPort;
                lcommand.TargetPort = toPort;
                docForm.Diagram.Controller.ExecuteCommand(lcommand);

                // now verify that the nodes and ports are hooked up properly
                Assert.AreEqual(docForm.Diagram.Model.Nodes.Count, 4);
                Assert.AreEqual(fromSymbol, lcommand.Link.FromNode);
                Assert.AreEqual(toSymbol, lcommand.Link.ToNode);
                Assert.AreEqual(fromSymbol.PortsUsed["Ch2_Out"], lcommand.Link);
                Assert.AreEqual(toSymbol.PortsUsed["Ch2_In"], lcommand.Link);

                // now change the from port and create the link again
                // even if the channel IDs match, the controller code should not allow the creation of the link
                // because the target port has a link associated with it

                foreach (Port port in fromSymbol.Ports)
                {
                    if (port.Name == "Ch1_Out")
                    {
                        fromPort = port;
                        break;
                    }
                }
                Assert.IsNotNull(fromPort);

                lcommand = new LinkCmd();
                lcommand.Link = (Link)new JaltetroLink(Link.Shapes.Polyline);
                lcommand.SourcePort = fromPort;
                lcommand.TargetPort = toPort;
                docForm.Diagram.Controller.ExecuteCommand(lcommand);
                // now verify that nothing was hooked up and no link exists
                Assert.AreEqual(docForm.Diagram.Model.Nodes.Count, 4);
                Assert.IsNull(fromSymbol.PortsUsed["Ch1_Out"]);
                Assert.IsNotNull(fromSymbol.PortsUsed["Ch2_Out"]);
                Assert.IsNotNull(toSymbol.PortsUsed["Ch2_In"]);

                // now try to create a direct JaltetroLink
                lcommand.Link = (Link)new JaltetroLink(Link.Shapes.Polyline);
                lcommand.SourcePort = fromPort;
                lcommand.TargetPort = toPort;
                docForm.Diagram.Controller.ExecuteCommand(lcommand);
                Assert.AreEqual(docForm.Diagram.Model.Nodes.Count, 4);
                Assert.IsNull(fromSymbol.PortsUsed["Ch1_Out"]);
                Assert.IsNotNull(fromSymbol.PortsUsed["Ch2_Out"]);
                Assert.IsNotNull(toSymbol.PortsUsed["Ch2_In"]);
            }

            [Test]
            public void PropertyAccessTest1()
            {
                JaltetroSymbol symbol = CreateSymbol("3108 Audio Application");
                Assert.IsNotNull(symbol);
                InsertNodesCmd command = new InsertNodesCmd();
                command.Nodes.Add(symbol);
                command.Location = new PointF(30, 30);
                docForm.Diagram.Controller.ExecuteCommand(command);

                JaltetroSymbol symbol1 = CreateSymbol("2-8:1 Mixer");
                Assert.IsNotNull(symbol1);
                command = new InsertNodesCmd();
                command.Nodes.Add(symbol1);
                command.Location = new PointF(100, 100);
                docForm.Diagram.Controller.ExecuteCommand(command);

                PropertyAccess propertyAccess = docForm.Diagram.Model.PropertyAccess;

                Assert.AreEqual("0.25", propertyAccess.GetPropertyValue("Mix_1", "Ch1_Gain"));
                Assert.AreEqual("DapShort", propertyAccess.GetPropertyType("Mix_1", "Ch1_Gain"));
                Assert.AreEqual("-16.0", propertyAccess.GetPropertyMin("Mix_1", "Ch1_Gain"));
                Assert.AreEqual("15.99999988079071044921875", propertyAccess.GetPropertyMax("Mix_1", "Ch1_Gain"));
                Assert.AreEqual("0.00000011920928955078125", propertyAccess.GetPropertyDelta("Mix_1", "Ch1_Gain"));
            }

            #endregion TestMethods

        }
#endif

        #endregion tests

        public struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            public IntPtr lpData;
        }
    }
}
