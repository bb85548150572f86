/*
 * Edits a camera's size, offset, smoothing speed and type through six numeric input panels and one
 * dropdown, all kept as child elements indexed by FieledID. Setup creates the children.
 * AddListener then stores a GUICommand and connects each child's edits to a setter from it.
 * Turning the panel on reads the current values back through getters from the same command. The
 * delegates built by the nested preset class read and write a shared cameraParameter, so the panel
 * itself holds no copy of the values. AddListener must run before isOn is set to true, because the
 * getters are looked up through the stored commands.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GUICameraPanel : GUIElementEntity<GUICameraPanel>, IGUIActivePanel, IGUICommandListenerEntity
{
    /// <summary>
    /// The first six values match FieledID one for one, which lets AddListener pair field n with
    /// string handler n. The dropdown does not use CommandID.Type; it takes handler 0 of its own
    /// delegate type.
    /// </summary>
    public enum CommandID
    {
        WidX,
        WidY,
        OfsX,
        OfsY,
        OfsZ,
        Speed,
        Type,
        Max,
    }
    
    /// <summary>
    /// Child indices in the order Setup creates them and the preset asset lists them. Indices 0 to
    /// 5 are input panels and 6 is the dropdown.
    /// </summary>
    public enum FieledID
    {
        WidX,
        WidY,
        OfsX,
        OfsY,
        OfsZ,
        Speed,
        Type,
        Max,
    }
    
    public GUIDropDownPanel dropDownPanel {
        // Casts child 6 directly, so an element of any other type there throws
        // InvalidCastException instead of returning null.
        get { return GetEntity<GUIDropDownPanel>((int)FieledID.Type); }
    }
    
    public GUICommand commands { get; set; }
    
    public Entity GetEntity<Entity>(int id)
    {
        // Unchecked cast of the child at id. A mismatched Entity type throws InvalidCastException
        // instead of yielding null.
        return (Entity)childElement[id];
    }
    
    private void InitInputPanel(FieledID fid, bool value)
    {
        // Fetches the float getter at the field's own index. For example, OfsY (3) yields the
        // preset getter that returns cameraParameter.Offset.y. The commands property is set only
        // by AddListener.
        var getValue = commands.GetCommand<Func<float>>((int)fid);
        // The value is read fresh on every opening and formatted by float.ToString, so it follows
        // the current culture's number format.
        GetEntity<GUIInputPanel>((int)fid).text = getValue().ToString();
        GetEntity<GUIInputPanel>((int)fid).isOn = value;
    }
    
    public override void Setup(GUICameraPanel original, Transform parent)
    {
        base.Setup(original, parent);
        // Only this first call also passes FieledID.Max (7), which equals the number of children
        // created in Setup.
        this.Instantiate<GUIInputPanel>((int)FieledID.WidX, (int)FieledID.Max);
        this.Instantiate<GUIInputPanel>((int)FieledID.WidY);
        this.Instantiate<GUIInputPanel>((int)FieledID.OfsX);
        this.Instantiate<GUIInputPanel>((int)FieledID.OfsY);
        this.Instantiate<GUIInputPanel>((int)FieledID.OfsZ);
        this.Instantiate<GUIInputPanel>((int)FieledID.Speed);
        // The dropdown goes at index 6, the index the dropDownPanel property reads.
        this.Instantiate<GUIDropDownPanel>((int)FieledID.Type);
    }
    
    public void AddListener(GUICommand commands)
    {
        // Kept so that isOn can later read current values through the same command.
        this.commands = commands;
        // Each field gets the string handler with the matching index. With the preset command,
        // text entered in WidX updates Size.x whenever it parses as a float.
        this.GetEntity<GUIInputPanel>((int)FieledID.WidX).AddListener(commands.GetCommand<UnityEngine.Events.UnityAction<string>>((int)CommandID.WidX));
        this.GetEntity<GUIInputPanel>((int)FieledID.WidY).AddListener(commands.GetCommand<UnityEngine.Events.UnityAction<string>>((int)CommandID.WidY));
        this.GetEntity<GUIInputPanel>((int)FieledID.OfsX).AddListener(commands.GetCommand<UnityEngine.Events.UnityAction<string>>((int)CommandID.OfsX));
        this.GetEntity<GUIInputPanel>((int)FieledID.OfsY).AddListener(commands.GetCommand<UnityEngine.Events.UnityAction<string>>((int)CommandID.OfsY));
        this.GetEntity<GUIInputPanel>((int)FieledID.OfsZ).AddListener(commands.GetCommand<UnityEngine.Events.UnityAction<string>>((int)CommandID.OfsZ));
        this.GetEntity<GUIInputPanel>((int)FieledID.Speed).AddListener(commands.GetCommand<UnityEngine.Events.UnityAction<string>>((int)CommandID.Speed));
        // The dropdown takes the first Action<int, string>. In the preset, that action sets
        // cameraParameter.Type from the chosen index and ignores the string.
        dropDownPanel.AddChangeCommand(commands.GetCommand<Action<int, string>>(0));
    }
    
    public bool isOn {
        set {
            // Opening refreshes every field from the live parameter before showing it, so changes
            // made since the last opening appear.
            if (value) {
                InitInputPanel(FieledID.WidX, value);
                InitInputPanel(FieledID.WidY, value);
                InitInputPanel(FieledID.OfsX, value);
                InitInputPanel(FieledID.OfsY, value);
                InitInputPanel(FieledID.OfsZ, value);
                InitInputPanel(FieledID.Speed, value);
                // Item order must match CameraType's numeric values, because the preset casts the
                // selected index straight to and from CameraType.
                var itemList = new List<string>(){ Message.Get("ME_CAMERA_OFFSET"), Message.Get("ME_CAMERA_FIX") };
                dropDownPanel.SetItems(itemList);
                // Read after SetItems so that the selection refers to the freshly set items. In
                // the preset this returns (int)cameraParameter.Type.
                var dropValue = commands.GetCommand<Func<int>>(0);
                dropDownPanel.value = dropValue();
            } else {
                // Closing only turns off the six input panels (indices 0 to 5) and leaves their
                // text alone; the next opening overwrites it.
                for (int i = (int)FieledID.WidX; i <= (int)FieledID.Speed; i++) {
                    GetEntity<GUIInputPanel>(i).isOn = value;
                }
            }
            // Runs in both branches. When opening, it runs only after the items and the selected
            // value are set.
            dropDownPanel.isOn = value;
        }
    }
    
    /// <summary>
    /// Describes the panel layout as a 420 by 420 panel with seven child assets in FieledID order:
    /// six labelled input fields and, last, a labelled dropdown.
    /// </summary>
    public static GUIAsset GetDefaultPresetAsset()
    {
        var asset = new GUIAsset("Prefabs/Application/UI/panel");
        asset.className = "GUICameraPanel";
        asset.offsetType = GUIAsset.OffsetTypes.None;
        asset.offset = new Vector3(720.0f, -725.0f);
        asset.width = new Vector3(420.0f, 420.0f);
        asset.element = new GUIAsset[]{
            new GUIAsset("Prefabs/Application/UI/itemlabel"){
                // Children fall into three groups by offset x: -90 for the two size fields, -300
                // for the three offset fields, and -510 for speed and the type dropdown.
                className = "GUIInputPanel",
                offset = new Vector3(-90.0f, 160.0f),
                space = new Vector3(0.0f, 60.0f),
                width = new Vector3(180.0f, 0.0f),
                directionType = GUIAsset.DirectionTypes.Right,
                labelNames = new string[]{
                    "ME_WID_X",
                },
                element = new GUIAsset[]{
                    new GUIAsset("Prefabs/Application/UI/inputfield"){
                        className = "GUIInputField",
                        offset = new Vector3(0.0f, -60.0f),
                        width = new Vector3(180.0f, 0.0f),
                        itemNames = new string[]{
                            "ME_ENTER_TEXT",
                        },
                    },
                },
            },
            new GUIAsset("Prefabs/Application/UI/itemlabel"){
                className = "GUIInputPanel",
                offset = new Vector3(-90.0f, 160.0f),
                space = new Vector3(0.0f, 60.0f),
                width = new Vector3(180.0f, 0.0f),
                directionType = GUIAsset.DirectionTypes.Down,
                labelNames = new string[]{
                    "ME_WID_Y",
                },
                element = new GUIAsset[]{
                    new GUIAsset("Prefabs/Application/UI/inputfield"){
                        className = "GUIInputField",
                        offset = new Vector3(0.0f, -60.0f),
                        width = new Vector3(180.0f, 0.0f),
                        itemNames = new string[]{
                            "ME_ENTER_TEXT",
                        },
                    },
                },
            },
            new GUIAsset("Prefabs/Application/UI/itemlabel"){
                className = "GUIInputPanel",
                offset = new Vector3(-300.0f, 160.0f),
                space = new Vector3(0.0f, 60.0f),
                width = new Vector3(120.0f, 0.0f),
                directionType = GUIAsset.DirectionTypes.Right,
                labelNames = new string[]{
                    "ME_CAMERA_X",
                },
                element = new GUIAsset[]{
                    new GUIAsset("Prefabs/Application/UI/inputfield"){
                        className = "GUIInputField",
                        offset = new Vector3(0.0f, -60.0f),
                        width = new Vector3(120.0f, 0.0f),
                        itemNames = new string[]{
                            "ME_ENTER_TEXT",
                        },
                    },
                },
            },
            new GUIAsset("Prefabs/Application/UI/itemlabel"){
                className = "GUIInputPanel",
                offset = new Vector3(-300.0f, 160.0f),
                space = new Vector3(0.0f, 60.0f),
                width = new Vector3(120.0f, 0.0f),
                directionType = GUIAsset.DirectionTypes.Right,
                labelNames = new string[]{
                    "ME_CAMERA_Y",
                },
                element = new GUIAsset[]{
                    new GUIAsset("Prefabs/Application/UI/inputfield"){
                        className = "GUIInputField",
                        offset = new Vector3(0.0f, -60.0f),
                        width = new Vector3(120.0f, 0.0f),
                        itemNames = new string[]{
                            "ME_ENTER_TEXT",
                        },
                    },
                },
            },
            new GUIAsset("Prefabs/Application/UI/itemlabel"){
                className = "GUIInputPanel",
                offset = new Vector3(-300.0f, 160.0f),
                space = new Vector3(0.0f, 60.0f),
                width = new Vector3(120.0f, 0.0f),
                directionType = GUIAsset.DirectionTypes.Down,
                labelNames = new string[]{
                    "ME_CAMERA_Z",
                },
                element = new GUIAsset[]{
                    new GUIAsset("Prefabs/Application/UI/inputfield"){
                        className = "GUIInputField",
                        offset = new Vector3(0.0f, -60.0f),
                        width = new Vector3(120.0f, 0.0f),
                        itemNames = new string[]{
                            "ME_ENTER_TEXT",
                        },
                    },
                },
            },
            new GUIAsset("Prefabs/Application/UI/itemlabel"){
                className = "GUIInputPanel",
                offset = new Vector3(-510.0f, 160.0f),
                space = new Vector3(0.0f, 60.0f),
                width = new Vector3(180.0f, 0.0f),
                directionType = GUIAsset.DirectionTypes.Right,
                labelNames = new string[]{
                    "ME_SMOOTH_SPEED",
                },
                element = new GUIAsset[]{
                    new GUIAsset("Prefabs/Application/UI/inputfield"){
                        className = "GUIInputField",
                        offset = new Vector3(0.0f, -60.0f),
                        width = new Vector3(180.0f, 0.0f),
                        itemNames = new string[]{
                            "ME_ENTER_TEXT",
                        },
                    },
                },
            },
            new GUIAsset("Prefabs/Application/UI/itemlabel"){
                className = "GUIDropDownPanel",
                offset = new Vector3(-510.0f, 160.0f),
                space = new Vector3(0.0f, 60.0f),
                width = new Vector3(180.0f, 0.0f),
                directionType = GUIAsset.DirectionTypes.Down,
                labelNames = new string[]{
                    "ME_TYPE",
                },
                element = new GUIAsset[]{
                    new GUIAsset("Prefabs/Application/UI/dropdown"){
                        // The dropdown asset has no itemNames; its entries are filled at runtime
                        // when isOn is set to true.
                        className = "GUIDropDown",
                        offset = new Vector3(0.0f, -60.0f),
                        width = new Vector3(180.0f, 0.0f),
                    },
                },
            },
        };
        
        return asset;
    }
    
    public static GUICommand GetDefaultPresetCommand()
    {
        // Each call returns a new GUICommand built by the nested class.
        return GUICameraPanel.DeafultPresetCommand.GetDefaultPresetCommand();
    }
    
    /// <summary>
    /// Every delegate built here reads or writes the same cameraParameter, so the panel and any
    /// other user of that parameter share state.
    /// </summary>
    private class DeafultPresetCommand : GUIParameterInterfacePresetCommand
    {
        public static GUICommand GetDefaultPresetCommand()
        {
            // Four delegate groups: six string setters in CommandID order, six float getters in
            // FieledID order, one type setter, and one type getter.
            return new GUICommand(
                new GUICommandParameter<UnityEngine.Events.UnityAction<string>>(
                    new UnityEngine.Events.UnityAction<string>((arg) =>
                    {
                        float f;
                        // Text that does not parse, such as an empty or non-numeric entry, leaves
                        // the value unchanged. TryParse uses the current culture.
                        if (float.TryParse(arg, out f))
                        {
                            // The whole Size vector is replaced and only x changes. For example,
                            // Size (4, 3) with input "8" becomes (8, 3).
                            cameraParameter.Size = new UnityEngine.Vector2(f, cameraParameter.Size.y);
                        }
                    }),
                    new UnityEngine.Events.UnityAction<string>((arg) =>
                    {
                        float f;
                        if (float.TryParse(arg, out f))
                        {
                            // Same pattern for y: Size (4, 3) with input "5" becomes (4, 5).
                            cameraParameter.Size = new UnityEngine.Vector2(cameraParameter.Size.x, f);
                        }
                    }),
                    new UnityEngine.Events.UnityAction<string>((arg) =>
                    {
                        float f;
                        if (float.TryParse(arg, out f))
                        {
                            // Offset is rebuilt with one component changed, and the other two are
                            // taken from the current value. The next two handlers follow the same
                            // pattern for y and z.
                            cameraParameter.Offset = new UnityEngine.Vector3(f, cameraParameter.Offset.y, cameraParameter.Offset.z);
                        }
                    }),
                    new UnityEngine.Events.UnityAction<string>((arg) =>
                    {
                        float f;
                        if (float.TryParse(arg, out f))
                        {
                            cameraParameter.Offset = new UnityEngine.Vector3(cameraParameter.Offset.x, f, cameraParameter.Offset.z);
                        }
                    }),
                    new UnityEngine.Events.UnityAction<string>((arg) =>
                    {
                        float f;
                        if (float.TryParse(arg, out f))
                        {
                            cameraParameter.Offset = new UnityEngine.Vector3(cameraParameter.Offset.x, cameraParameter.Offset.y, f);
                        }
                    }),
                    new UnityEngine.Events.UnityAction<string>((arg) =>
                    {
                        float f;
                        if (float.TryParse(arg, out f))
                        {
                            // The parsed value is stored as is, with no range check in this
                            // handler.
                            cameraParameter.SmoothSpeed = f;
                        }
                    })
                ),
                new GUICommandParameter<Func<float>>(
                    new Func<float>(() =>
                    {
                        // These getters read the live values at call time, which is what isOn
                        // shows when the panel opens.
                        return cameraParameter.Size.x;
                    }),
                    new Func<float>(() =>
                    {
                        return cameraParameter.Size.y;
                    }),
                    new Func<float>(() =>
                    {
                        return cameraParameter.Offset.x;
                    }),
                    new Func<float>(() =>
                    {
                        return cameraParameter.Offset.y;
                    }),
                    new Func<float>(() =>
                    {
                        return cameraParameter.Offset.z;
                    }),
                    new Func<float>(() =>
                    {
                        return cameraParameter.SmoothSpeed;
                    })
                ),
                new GUICommandParameter<Action<int, string>>(
                    new Action<int, string>((arg, s) =>
                    {
                        // The string argument is unused. The int is cast to CameraType without a
                        // range check, so an index with no matching member is stored as that
                        // number.
                        cameraParameter.Type = (CameraType)arg;
                    })
                ),
                new GUICommandParameter<Func<int>>(
                    new Func<int>(() =>
                    {
                        return (int)cameraParameter.Type;
                    })
                )
            );
        }
    }
}
