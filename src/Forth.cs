/*
 * Runs a small stack-based interpreter inside a Unity component. Awake joins text resources into
 * one source string, seeds a cell array with a three-cell outer loop, and starts the forthVM
 * coroutine, which runs the cell at code_ptr through execute on each step. The INTERPRET cell
 * reads the next source word with nextword and turns it into a Value through the parsing
 * constructor of Value; executeParsed then runs it, or appends it to memory while compile is set.
 * Compiled words are named cell addresses kept in the static PrimitiveLinkedList, entered through
 * the return stack rstack and left with INSTR_RETURN. Host code can run a word synchronously with
 * startCall, optional addCallParam calls, then forthCall or forthCallBool, and every error goes
 * through the static LogError, which sets the paused flag shared by all instances.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Reflection;
public class Forth: MonoBehaviour
{

    System.Random r = new System.Random();
    /// <summary>
    /// A plugin's position in this list is part of the packed code stored in PluginPrimitive cells,
    /// so reordering the list after words are parsed changes which plugin those cells call.
    /// </summary>
    public List<ForthPlugin> plugins;
    /// <summary>
    /// Returns a value from 0 to a - 1 from this instance's own System.Random; for a = 6 the result
    /// is one of 0..5, and a = 0 gives 0.
    /// </summary>
    public int random(int a)
    {
        return r.Next(a);
    }
    /// <summary>
    /// Stays null until the first log call; entries are kept in call order and nothing in this
    /// class removes them.
    /// </summary>
    public List<object> console;
    public void log(object s)
    {
        if (console == null)
            console = new List<object>();
        console.Add(s);
    }
    /// <summary>
    /// Unread rest of the source, from the read position pos0 to the end; empty before Awake has
    /// set filecontent, and empty again once nextword has reached the end and left pos0 at the text
    /// length.
    /// </summary>
    public string near
    {
        get
        {
            if (filecontent != null)
                return filecontent.Substring(pos0);
            else
                return string.Empty;
        }
    }

    /// <summary>
    /// Besides logging, halts the VM: forthVM sees the static paused flag on its next iteration and
    /// then waits in 0.1 second steps. Because the flag is static, an error in one Forth instance
    /// pauses all of them, and the Value accessors can call this without a VM reference.
    /// </summary>
    static public void LogError(string s)
    {
        Debug.LogError(s);
        paused = true;
    }
    /// <summary>
    /// Logs at the same level as LogError but leaves paused unchanged, so execution goes on.
    /// </summary>
    static public void LogWarn(string s)
    {
        Debug.LogError(s);
    }
    public GameObject prefabCarte;
    public GameObject prefabDeck;
    /// <summary>
    /// Maps a cell address back to a dictionary name through PrimitiveLinkedList.funName.
    /// </summary>
    public string funName(int i)
    {
        return PrimitiveLinkedList.funName(i);
    }
    // VALUES================================================================================================
    // ================================================================================================

    private int MAXNINSTR = 10000;
    /// <summary>
    /// Static, so it is shared by every Forth instance; set by LogError and DEBUG_BREAK, and
    /// cleared in this class only by forthVM when next is set.
    /// </summary>
    public static bool paused = false;
    /// <summary>
    /// Single-step request: while paused, setting it lets forthVM run exactly one instruction
    /// before it pauses again, and forthVM resets it to false afterwards.
    /// </summary>
    public bool next;
    /// <summary>
    /// Data stack used by execute and by the host call API; plugins are handed the whole VM through
    /// ApplyFunction.
    /// </summary>
    public StackForth s;
    /// <summary>
    /// return stack
    /// </summary>
    public int[] rstack;
    /// <summary>
    /// Index of the next free return-stack cell, so it also equals the current return-stack depth.
    /// </summary>
    public int rstacki = 0;
    /// <summary>
    /// When non-null before Awake runs, it replaces the filenames list set on the component; being
    /// static, it applies to every instance that awakes afterwards.
    /// </summary>
    public static List<string> overrideFilenames = null;
    /// <summary>
    /// Resource paths loaded in list order and joined into one source string.
    /// </summary>
    public List<string> filenames;
    /// <summary>
    /// When the array is full it is doubled and copied, so 1500 cells grow to 3000 and then 6000,
    /// and a push never runs out of room.
    /// </summary>
    void RPush(int v)
    {
        if (rstacki >= rstack.Length)
        {
            int[] newstack = new int[2 * rstack.Length];
            rstack.CopyTo(newstack, 0);
            rstack = newstack;
        }
        rstack[rstacki++] = v;
    }
    /// <summary>
    /// On underflow it returns -1 and pauses the VM, with rstacki put back so that the VM can go
    /// on. The freed cell is set to -1 to make stale reads visible.
    /// </summary>
    int RPop()
    {
        rstacki--;
        if (rstacki < 0 || rstacki >= rstack.Length)
        {
            rstacki++;
            LogError("Return stack underflow");
            return -1;
        }
        int res = rstack[rstacki];
        rstack[rstacki] = -1;
        return res;
    }
    /// <summary>
    /// Whole program text: every file from filenames joined in list order, consumed word by word
    /// from pos0.
    /// </summary>
    private string filecontent;
    /// <summary>
    /// Offset in filecontent where the next nextword call starts scanning; both INTERPRET and
    /// NEXTWORD advance it.
    /// </summary>
    public int pos0;
    /// <summary>
    /// When true, executeParsed appends words read by INTERPRET to memory instead of running them,
    /// except COMPILE_OFF and primitives flagged immediate.
    /// </summary>
    public bool compile;
    /// <summary>
    /// Count of used cells in memory: HERE pushes it, ',' writes at it, and forthVM stops once
    /// code_ptr reaches it.
    /// </summary>
    public int memoryCount;
    /// <summary>
    /// Holds compiled code and data alike; it is replaced by a larger copy when full, so a
    /// reference to the array itself goes stale after growth.
    /// </summary>
    public Value[] memory;
    /// <summary>
    /// Index of the next cell to run; forthVM increments it before calling execute, so during an
    /// instruction it already points at the following cell, which is where BRANCH and BRANCHIF read
    /// their target.
    /// </summary>
    public int code_ptr;
    // PRIMITIVES ISA
    Primitive addPrimitive(string name, int addr, bool compile_mode = false)
    {
        // The constructor links the new entry at the head of the static dictionary as a side
        // effect; the caller only gets a copy of its Primitive struct, so changing that copy does
        // not change the dictionary entry.
        var res = new PrimitiveLinkedList(name, addr, compile_mode);
        return res.p;
    }

    /// <summary>
    /// Diagnostic counters: skipInfiniteLoop counts yields forced by the per-frame instruction cap
    /// in forthVM, waitUsed counts yields requested with WAIT.
    /// </summary>
    public int skipInfiniteLoop;
    public int waitUsed;



    // NEXT WORD =================================================
    string nextword(string filecontent, int position, out int new_position)
    {
        // Returns the next whitespace-delimited word at or after position and sets new_position
        // just past its delimiter, or returns null when only whitespace and comments remain. A '#'
        // that starts a word skips to the end of the line, while a '#' inside a word, as in a#b,
        // is ordinary text.
        new_position = position;
        int loopStart;
        // Repeats until a pass consumes nothing, so several comment lines and blank lines in a row
        // are all skipped before the word starts.
        do
        {
            // Looking for the next space
            loopStart = position;

            // Looking for the next head of line
            if (position < filecontent.Length)
            {
                // The comment is skipped up to the line feed but not through it; the whitespace
                // loop below then consumes that line feed.
                if (filecontent[position] == '#')
                {
                    for (; position < filecontent.Length && filecontent[position] != '\n'; position++)
                    {
                    }
                }
            }

            // Space, line feed, carriage return and tab are the only separators, matching the four
            // IndexOf searches below.
            for (; position < filecontent.Length && (filecontent[position] == ' ' || filecontent[position] == '\n' || filecontent[position] == '\r' || filecontent[position] == '\t'); position++)
            {
            }
        }
        while (loopStart != position);
        // Nothing to read, dude
        if (position >= filecontent.Length)
            return null;
        // Looking for next space or line return.
        int next_space = filecontent.IndexOf(' ', position);
        int next_line_return = filecontent.IndexOf('\n', position);
        int next_tab = filecontent.IndexOf('\t', position);
        int next_return_carriage = filecontent.IndexOf('\r', position);
        if (next_space == -1)
            next_space = int.MaxValue;
        if (next_line_return == -1)
            next_line_return = int.MaxValue;
        if (next_tab == -1)
            next_tab = int.MaxValue;
        if (next_return_carriage == -1)
            next_return_carriage = int.MaxValue;
        // The word ends at the nearest of the four separators; a missing one counts as
        // int.MaxValue so it never wins the Math.Min. Example: reading "DUP 3" from 0, the space
        // is at 3, so the word is DUP and new_position becomes 4.
        new_position = Math.Min(next_space, Math.Min(next_line_return, Math.Min(next_return_carriage, next_tab)));
        if (filecontent == null)
            return null;
        // If we reach the end of the file
        if (new_position == int.MaxValue || position >= filecontent.Length - 1)
        {
            // No separator follows, or the word is the last character: the rest of the text is the
            // word and new_position becomes the text length, so the next call returns null.
            string res = filecontent.Substring(position);
            new_position = filecontent.Length;
            return res;
        }
        else
        {
            string res = filecontent.Substring(position, new_position - position);
            // Skips only the one separator that ended the word; any further whitespace is skipped
            // by the next call.
            new_position = new_position + 1;
            return res;
        }
    }

    /// <summary>
    /// Reads from the VM's own source at pos0 and stores the advanced position back, so each call
    /// consumes one word.
    /// </summary>
    string nextword()
    {
        int new_position = 0;
        string res = nextword(filecontent, pos0, out new_position);
        pos0 = new_position;
        return res;
    }

    /// <summary>
    /// Set by WAIT; forthVM yields one frame before its next instruction and clears it.
    /// </summary>
    private bool wanaPause;

    /// <summary>
    /// Grows memory before a write at memoryCount; it triggers when one or no free cell remains and
    /// doubles from the used count, so with 4000 cells and memoryCount 3999 the new array has 7998
    /// cells.
    /// </summary>
    void testMemorySize()
    {
        if (memoryCount + 1 >= memory.Length)
        {
            var newmemory = new Value[memoryCount * 2];
            memory.CopyTo(newmemory, 0);
            memory = newmemory;
        }
    }
    // ================================================================
    public void Awake()
    {
        // Source, memory and both stacks are rebuilt here, but the static dictionary and the
        // static paused flag keep whatever state they had.
        s = new StackForth();

        if (overrideFilenames != null)
        {
            filenames = overrideFilenames;
        }

        filecontent = string.Empty;
        // Files are joined with no separator, so a file whose last character is not whitespace
        // runs its last word into the first word of the next file.
        foreach (string filename in filenames)
        {
            try
            {
                // Resources.Load returns null for a missing resource, so reading .text throws
                // NullReferenceException; that file is logged and skipped and the others still
                // load.
                string fileText = ((TextAsset)Resources.Load(filename, typeof(TextAsset))).text;
                Debug.Log("FICHIER CONTIENT : "+fileText);
                filecontent += fileText;
            }
            catch (NullReferenceException e)
            {
                Debug.LogError(e);
                continue;
            }
        }
        // Starting sizes only; memory grows through testMemorySize and rstack through RPush.
        memory = new Value[4000];
        rstack = new int[1500];
        memoryCount = 0;
        // at 0 : INTERPRET (primitive)
        memory[memoryCount++] = new Value(this, "INTERPRET");
        // at 1: BRANCH (primitive) 0
        memory[memoryCount++] = new Value(this, "BRANCH");
        // Cell 2 is the BRANCH target. Trace: forthVM runs cell 0 with code_ptr already 1 and
        // INTERPRET handles one source word; cell 1 then runs with code_ptr 2, BRANCH reads
        // memory[2] = 0 and jumps back. These three cells are the outer interpreter loop, and
        // memoryCount starts at 3.
        memory[memoryCount++].i = 0;
        code_ptr = 0;
        // The coroutine spreads execution over frames; Awake returns before any source word is
        // read.
        StartCoroutine(forthVM());
    }
    /// <summary>
    /// Runs one cell per iteration while code_ptr is inside memory, and ends once code_ptr is at or
    /// past memoryCount, as interprete arranges at end of source. It yields a frame after MAXNINSTR
    /// (10000) instructions or after WAIT, and while paused only polls next every 0.1 seconds.
    /// </summary>
    IEnumerator forthVM()
    {
        int ninstr = 0;
        while (code_ptr < memoryCount)
        {
            // Single-step flow: next is set, the loop waits 0.1 s, clears paused, runs one
            // instruction, then the check at the end of the loop clears next and pauses again.
            if (paused)
            {
                yield return new WaitForSeconds(0.1f);
                if (next)
                    paused = false;
            }
            if (!paused)
            {
                ninstr++;
                // The yield comes before the instruction, so the instruction that reached the cap
                // still runs, in the next frame; ninstr restarts at 0 for either cause.
                if (ninstr > MAXNINSTR || wanaPause)
                {
                    if (ninstr > MAXNINSTR)
                        skipInfiniteLoop++;
                    if (wanaPause)
                        waitUsed++;
                    ninstr = 0;
                    wanaPause = false;
                    yield return 0;
                }
                // Checked again after the yields above, since host calls through startCall can
                // move code_ptr while the coroutine is suspended; a bad value pauses the VM and
                // leaves code_ptr as it is.
                if (code_ptr < 0 || code_ptr >= memoryCount)
                {
                    LogError("Code Ptr = " + code_ptr + " memory size : " + memoryCount);
                }
                else
                {
                    // Incrementing first makes code_ptr name the cell after the instruction, which
                    // is both the inline operand read by BRANCH and BRANCHIF and the return
                    // address that a Primitive call pushes.
                    code_ptr++;
                    execute(memory, code_ptr - 1);
                }
            }
            // Runs after every iteration, so setting next while the VM is running also stops it
            // after the current instruction.
            if (next)
            {
                next = false;
                paused = true;
            }
        }
        Debug.Log("end of vm");
    }


    /// <summary>
    /// Data stack depth (stacki_kinds) recorded by startCall and compared when forthCall or
    /// forthCallBool reaches the end marker.
    /// </summary>
    int stackSizeAtCall;
    /// <summary>
    /// Saves code_ptr on the return stack and points code_ptr at func. The depth is recorded before
    /// addCallParam pushes anything, so the called code must consume every parameter, and for
    /// forthCallBool leave exactly one bool. Example: startCall at depth 4, two addCallParam
    /// pushes, the code drops both and pushes a bool; forthCallBool pops it and finds depth 4
    /// again.
    /// </summary>
    public void startCall(int func)
    {
        stackSizeAtCall = s.stacki_kinds;
        RPush(code_ptr);
        code_ptr = func;
    }
    /// <summary>
    /// Pushes one argument onto the data stack; between startCall and the forthCall that follows,
    /// the depth check counts it as input the called code must consume.
    /// </summary>
    public void addCallParam(UnityEngine.Object o)
    {
        s.PushGameObject(o);
    }
    /// <summary>
    /// Runs cells synchronously from code_ptr until it meets an INSTR_END_INTERRUPTION cell,
    /// without checking paused, WAIT or the instruction cap, then pops the bool result and checks
    /// the depth saved by startCall. code_ptr is left just past the marker, and this method does
    /// not pop the address startCall saved on the return stack.
    /// </summary>
    public bool forthCallBool()
    {
        int i = 0;
        while (true)
        {
            i++;

            code_ptr++;
            // The marker is tested before execute, so it ends the call without being run; a depth
            // mismatch only pauses the VM, and the result is still returned.
            if (memory[code_ptr - 1].kind == KindValue.INSTR_END_INTERRUPTION)
            {
                bool res = s.PopBool();
                if (stackSizeAtCall != s.stacki_kinds)
                    LogError("Bad Stack Size");
                return res;
            }
            execute(memory, code_ptr - 1);
        }
    }


    /// <summary>
    /// Same loop as forthCallBool for code that leaves no result: the stack depth must equal the
    /// value startCall recorded when the marker is reached.
    /// </summary>
    public void forthCall()
    {
        int i = 0;
        while (true)
        {
            i++;

            code_ptr++;
            if (memory[code_ptr - 1].kind == KindValue.INSTR_END_INTERRUPTION)
            {
                if (stackSizeAtCall != s.stacki_kinds)
                    LogError("Bad Stack Size");
                return;
            }
            execute(memory, code_ptr - 1);
        }
    }
    /// <summary>
    /// Logs each public property name of t with slashes around it, then pauses through LogError
    /// with the given message.
    /// </summary>
    private void failAttribute(string name,Type t)
    {
        foreach(var p in t.GetProperties())
        {
            Debug.Log("attribute : /"+p.Name+"/");
        }
        LogError(name);
    }

    /// <summary>
    /// Runs one cell. Data kinds push their value, opcodes work on the data stack, memory or
    /// code_ptr, Primitive cells call a compiled word, and PluginPrimitive cells call into a
    /// plugin. For binary operators the top of the stack is the right-hand operand, so 7 2 - gives
    /// 5. thismemory is only used to read the cell being run; inline operands such as branch
    /// targets are read from memory at code_ptr.
    /// </summary>
    void execute(Value[] thismemory, int index)
    {
        switch (thismemory[index].kind)
        {
            case KindValue.INSTR_IS_IMMEDIATE:
                // Pops a Primitive value, for example one pushed by BYNAME, and pushes its
                // immediate flag.
                s.PushBool(s.Pop().p.compile);
                break;

            case KindValue.INSTR_INTRO_CALL:
                {
                    // Stack layout, top first: method name, target object, argument count, then
                    // the arguments. Arguments are popped top first, so pushing a, b, 2, the
                    // object and the name M calls M(b, a).
                    string name = s.PopString();
                    object o = s.PopObject();
                    object[] parameters = new object[s.PopInteger()];
                    for (int i = 0; i < parameters.Length; i++)
                        parameters[i] = s.Pop().ob;
                    if (o == null)
                    {
                        // Like a failed call: the VM pauses and nothing is pushed.
                        LogError(" object = " + o + " name = " + name);
                        break;
                    }
                    // GetMethod looks up a public method by name only; when none matches, m is
                    // null, the Invoke below throws, and the catch branch pauses the VM and logs
                    // the arguments.
                    MethodInfo m = o.GetType().GetMethod(name);
                    if (m == null)
                        Debug.Log(" object = " + o + " name = " + name);
                    try
                    {
                        // Invoke returns null for a void method, and that null is pushed like any
                        // other result.
                        s.PushObject(m.Invoke(o, parameters));
                    }
                    catch (Exception e)
                    {
                        LogError(e.ToString());

                        Debug.Log(" object = " + o + " name = " + name);
                        for (int i = 0; i < parameters.Length; i++)
                            Debug.Log("parameters[" + i + "] = " + parameters[i]);
                    }
                    break;
                }
            // Does nothing when run; it only marks where forthCall and forthCallBool stop.
            case KindValue.INSTR_END_INTERRUPTION:

                break;
            case KindValue.INSTR_CAST_VECTOR3:
                {
                    // Copies one number into every component: 2 (vector3) gives (2,2,2).
                    float scalar = s.PopFloat();
                    Vector3 v = new Vector3(scalar, scalar, scalar);
                    s.Push(new Value(v));
                    break;
                }
            case KindValue.INSTR_MAKE_VECTOR3:
                {
                    // Pops the last component first and builds the vector in source order: 1 2 3
                    // create_vector3 pops x = 3, y = 2, z = 1 and builds (1,2,3).
                    float x = s.PopFloat();
                    float y = s.PopFloat();
                    float z = s.PopFloat();
                    Vector3 v = new Vector3(z, y, x);
                    s.Push(new Value(v));
                    break;
                }
            case KindValue.INSTR_CAST_VECTOR2:
                {
                    float scalar = s.PopFloat();
                    Vector2 v = new Vector2(scalar, scalar);
                    s.Push(new Value(v));
                    break;
                }
            case KindValue.INSTR_MAKE_VECTOR2:
                {
                    // Keeps source order for two components as well: 4 5 create_vector2 gives
                    // (4,5).
                    float y = s.PopFloat();
                    float x = s.PopFloat();
                    Vector2 v = new Vector2(x, y);
                    s.Push(new Value(v));
                    break;
                }
            case KindValue.INSTR_INTRO_GETVAL:
                {
                    // Stack layout, top first: index count, member name, that many index
                    // arguments, then the target object, so the object is pushed first and the
                    // count last. Index arguments only reach indexed properties and are ignored
                    // for fields.
                    object[] parameters = new object[s.PopInteger()];

                    string n = s.PopString();
                    for (int i = 0; i < parameters.Length; i++)
                        parameters[i] = s.PopObject();
                    object o = s.PopObject();
                    object value = null;
                    if (o == null)
                    {
                        // Like a missing member: the VM pauses and null is pushed.
                        LogError("object = " + o + " field = " + n);
                        s.PushObject(null);
                        break;
                    }

                    Type t = o.GetType();

                    // Properties are looked up before fields; a name matching neither pauses
                    // through failAttribute and null is pushed.
                    PropertyInfo prop = t.GetProperty(n);
                    if (prop != null)
                    {
                        try
                        {
                            // An ArgumentOutOfRangeException from the getter pauses the VM and
                            // pushes null.
                            value = prop.GetValue(o, parameters);
                        }catch(System.ArgumentOutOfRangeException e)
                        {
                            Debug.LogError(e);
                            LogError("---");
                            value = null;
                        }
                    }
                    else
                    {
                        FieldInfo field = t.GetField(n);
                        if (field == null)
                            failAttribute("object = " + o + " field = " + n,t);
                        else
                            value = field.GetValue(o);
                    }
                    s.PushObject(value);
                    break;
                }
            case KindValue.INSTR_INTRO_SETVAL:
                {
                    // Stack layout, top first: member name, target object, new value, so the value
                    // is pushed first and the name last. Nothing is pushed back.
                    string n = s.PopString();
                    object o = s.PopObject();
                    if (o == null)
                    {
                        // The new value is dropped and the VM pauses, as when the member is missing.
                        LogError("object = " + o + " field = " + n);
                        s.Drop();
                        break;
                    }

                    object value = s.PopObject();
                    Type t = o.GetType();
                    PropertyInfo prop = t.GetProperty(n);
                    if (prop != null)
                    {
                        try
                        {
                            // Reflection raises ArgumentException here when, for example, the
                            // value's type does not match the property; that pauses the VM.
                            prop.SetValue(o, value, new object[0]);
                        }
                        catch(ArgumentException e)
                        {
                            Debug.Log("object = "+o+" field = "+n+" value = "+value);
                            Debug.LogError(e);
                            LogError("---");
                            value = null;
                        }
                    }
                    else
                    {
                        FieldInfo field = t.GetField(n);
                        if (field == null)
                            failAttribute("object = " + o + " field = " + n,t);
                        else
                            field.SetValue(o, value);
                    }
                    break;
                }
            case KindValue.INSTR_UNITY_FINDBYNAME:
                {
                    string name = s.PopString();
                    // GameObject.Find gives null when no active object has that name, and that
                    // null is pushed.
                    s.PushGameObject(GameObject.Find(name));
                    break;
                }

            case KindValue.INSTR_UNITY_INSTANTIATE:
                // Pops a Unity object and pushes its clone.
                s.PushGameObject(UnityEngine.Object.Instantiate(s.PopGameObject()));
                break;
            case KindValue.INSTR_UNITY_GETCOMPONENT:
                {
                    // Stack layout, top first: component type name, then the owner, which the cast
                    // below requires to be a GameObject.
                    string typeName = s.PopString();

                    var owner = s.PopGameObject();
                    s.PushGameObject(((GameObject)owner).GetComponent(typeName));
                    break;
                }
            case KindValue.INSTR_MOD:
                {
                    // The C# remainder keeps the dividend's sign: -7 3 MOD gives -1; a zero
                    // divisor throws DivideByZeroException.
                    int v2 = s.PopInteger();
                    int v1 = s.PopInteger();
                    s.PushInteger(v1 % v2);
                    break;
                }
            case KindValue.INSTR_EQ:
                {
                    // Numbers compare as int only when both are Integer; a mixed pair is widened
                    // to float, so 3 3.0 == is true. Strings compare by content, and any other
                    // pair of kinds pauses with both operands left on the stack.
                    KindValue kind1 = s.headKind();
                    KindValue kind2 = s.sndKind();
                    if (kind1 == KindValue.Integer && kind2 == KindValue.Integer)
                    {
                        int i1 = s.PopInteger();
                        int i2 = s.PopInteger();
                        s.PushBool(i2 == i1);
                    }
                    else if ((kind1 == KindValue.Integer || kind1 == KindValue.Float)
                             && (kind2 == KindValue.Integer || kind2 == KindValue.Float))
                    {
                        float f1 = s.PopFloat();
                        float f2 = s.PopFloat();
                        s.PushBool(f2 == f1);

                    }
                    else if (kind1 == KindValue.Bool && kind2 == KindValue.Bool)
                    {
                        bool f1 = s.PopBool();
                        bool f2 = s.PopBool();
                        s.PushBool(f2 == f1);
                    }
                    else if (kind1 == KindValue.Word && kind2 == KindValue.Word)
                    {
                        string s2 = s.PopString();
                        string s1 = s.PopString();
                        s.PushBool(s1.Equals(s2));
                    }
                    else
                        LogError("bad types for ==");
                    break;
                }
            case KindValue.INSTR_AND:
                {
                    bool b1 = s.PopBool();
                    bool b2 = s.PopBool();
                    s.PushBool(b1 && b2);
                    break;
                }
            case KindValue.INSTR_OR:
                {
                    bool b1 = s.PopBool();
                    bool b2 = s.PopBool();
                    s.PushBool(b2 || b1);
                    break;
                }
            case KindValue.INSTR_NOT:
                {
                    s.PushBool(!s.PopBool());
                    break;
                }
            case KindValue.INSTR_NEG:
                {
                    // Unlike the other arithmetic cases, a non-numeric top only logs through
                    // Debug.LogError without pausing, and the value stays on the stack.
                    KindValue kind1 = s.headKind();
                    if (kind1 == KindValue.Integer)
                        s.PushInteger(-s.PopInteger());
                    else if (kind1 == KindValue.Float)
                        s.PushFloat(-s.PopFloat());
                    else
                        Debug.LogError("Float or int expected");
                    break;
                }
            case KindValue.INSTR_ROT:
                {
                    s.Rot();
                    break;
                }
            case KindValue.INSTR_DROP:
                {
                    s.Drop();
                    break;
                }
            case KindValue.INSTR_INTERPRET:
                {
                    interprete();
                    break;
                }


            case KindValue.INSTR_IMMEDIATE:
                {
                    PrimitiveLinkedList.last_immediate();
                    break;
                }
            case KindValue.INSTR_BRANCH:
                // Jumps to the address held in the next cell; that operand cell is never executed
                // itself.
                code_ptr = memory[code_ptr].i;
                break;
            case KindValue.INSTR_BRANCHIF:
                {
                    // Takes the branch on false: true skips the operand cell and goes on, false
                    // jumps to the address it holds. Example with BRANCHIF at 20 and 35 stored at
                    // 21: true continues at 22, false at 35.
                    if (s.PopBool())
                        code_ptr++;
                    else
                        code_ptr = memory[code_ptr].i;
                    break;
                }
            case KindValue.INSTR_BYNAME:
                {
                    // Turns a name into a runnable Value without running it: a fixed opcode name
                    // gives its opcode, any other name must be a dictionary entry, and an unknown
                    // name pauses the VM but still pushes a Primitive holding address -1.
                    string name = s.PopString();
                    Value v = new Value(this, name);
                    if (v.is_opcode)
                        s.Push(v);
                    else
                    {
                        var p = PrimitiveLinkedList.byname(name);
                        if (p.addr == -1)
                            LogError("primitive " + name + " not found");
                        s.Push(new Value(p));
                    }
                    break;
                }
            case KindValue.INSTR_NEXTWORD:
                // Reads the next source word as INTERPRET would, but pushes it as a string instead
                // of running it; at end of source the null from nextword is passed on.
                s.PushString(nextword());
                break;
            case KindValue.INSTR_DECLARE:
                {
                    // Stack layout, top first: name, then start address, so HERE NEXTWORD DECLARE
                    // names the next free cell with the following source word.
                    string name = s.PopString();
                    int addr = s.PopInteger();
                    addPrimitive(name, addr);
                    break;
                }
            case KindValue.INSTR_DEBUG_BREAK:
                // Pauses like an error but without a log entry; paused is public, so host code can
                // clear it, while next steps one instruction at a time.
                paused = true;
                break;
            case KindValue.INSTR_IS_INT:
                {
                    string name = s.PopString();
                    int i = 0;
                    // Pushes whether the string parses as a 32-bit int; text out of that range,
                    // such as 99999999999, gives false.
                    s.PushBool(Int32.TryParse(name, out i));
                    break;
                }
            case KindValue.INSTR_TO_INT:
                {
                    string name = s.PopString();
                    int i = 0;
                    // On failure the VM pauses and nothing is pushed, so code after it sees one
                    // value fewer.
                    if (Int32.TryParse(name, out i))
                        s.PushInteger(i);
                    else
                        LogError("CANNOT CONVERT " + name + " to int");
                    break;
                }
            case KindValue.INSTR_CONCAT:
                {
                    string s1 = s.PopString();
                    string s2 = s.PopString();
                    // The top string goes last: with ab pushed before cd, the result is 'abcd. It
                    // starts with a quote, the same mark the string constructor of Value strips
                    // from literal words.
                    s.PushString("'" + s2 + s1);
                    break;
                }
            case KindValue.INSTR_ADDR:
                // Pops a Primitive value and pushes the first cell of its code.
                s.PushInteger(s.Pop().p.addr);
                break;
            case KindValue.INSTR_WAIT:
                // Only raises a flag; forthVM yields one frame before its next instruction. Inside
                // forthCall the flag stays set until forthVM next checks it.
                this.wanaPause = true;
                break;
            case KindValue.INSTR_MEMORY_ADD:
                // Appends the top value at memoryCount; Integer, Word and Float go through their
                // setters, and any other kind copies the whole Value, so opcodes, Primitives and
                // vectors can be compiled too.
                testMemorySize();
                switch (s.headKind())
                {
                    case KindValue.Integer:
                        memory[memoryCount++].i = s.PopInteger();
                        break;
                    case KindValue.Word:
                        memory[memoryCount++].w = s.PopString();
                        break;
                    case KindValue.Float:
                        memory[memoryCount++].f = s.PopFloat();
                        break;
                    default:
                        memory[memoryCount++] = s.Pop();
                        break;
                }
                break;
            case KindValue.COMPILE_ON:
                // Run here, COMPILE_ON switches the interpreter to compiling; once compiling,
                // executeParsed appends a further COMPILE_ON like any other cell and acts directly
                // only on COMPILE_OFF.
                compile = true;
                break;
            case KindValue.COMPILE_OFF:
                compile = false;
                break;
            case KindValue.INSTR_HERE:
                // Next free cell, where the next ',' will write.
                s.PushInteger(memoryCount);
                break;
            case KindValue.INSTR_CODE_PTR_SET:
                // The popped address is the next instruction run; forthVM stops if it is at or
                // past memoryCount.
                code_ptr = s.PopInteger();
                break;
            case KindValue.INSTR_CODE_PTR_GET:
                // Pushes the address of the cell after this instruction; typed at the outer
                // interpreter it pushes 1, the BRANCH cell, because INTERPRET runs from cell 0.
                s.PushInteger(code_ptr);
                break;
            case KindValue.INSTR_SET:
                {
                    // Stack layout, top first: address, then the value, so v a ! writes v to cell
                    // a. Integer, Bool and Unity object values go through setters; any other kind
                    // replaces the whole cell.
                    int i = s.PopInteger();
                    if (i < 0 || i >= memoryCount)
                        LogError("indexOutOfBounds : " + i + " count = " + memoryCount);
                    switch (s.headKind())
                    {
                        case KindValue.Integer:
                            memory[i].i = s.PopInteger();
                            break;
                        case KindValue.Bool:
                            memory[i].b = s.PopBool();
                            break;
                        case KindValue.K_GameObject:
                            memory[i].u = s.PopGameObject();
                            break;
                        default:
                            memory[i] = s.Pop();
                            break;
                    }
                    break;
                }
            case KindValue.INSTR_GET:
                {
                    int i = s.PopInteger();
                    if (i < 0 || i >= memoryCount)
                        LogError("indexOutOfBounds : " + i + " count = " + memoryCount);
                    // Integer, Bool and Unity object cells go through their accessors; any other
                    // kind, opcodes included, is pushed as the Value itself.
                    switch (memory[i].kind)
                    {
                        case KindValue.Integer:
                            s.PushInteger(memory[i].i);
                            break;
                        case KindValue.Bool:
                            s.PushBool(memory[i].b);
                            break;
                        case KindValue.K_GameObject:
                            s.PushGameObject(memory[i].u);
                            break;
                        default:
                            s.Push(memory[i]);
                            break;
                    }
                    break;
                }
            case KindValue.INSTR_RETURN:
                // Returns from a compiled word to the address its caller pushed; on an empty
                // return stack RPop gives -1, which forthVM then reports as a bad code_ptr.
                code_ptr = RPop();
                break;
            case KindValue.INSTR_POP_FROM_RSTACK:
                // R> and >R move integers between the two stacks; a value left on the return stack
                // is taken as the return address by the next INSTR_RETURN.
                s.PushInteger(RPop());
                break;
            case KindValue.INSTR_PUSH_TO_RSTACK:
                RPush(s.PopInteger());
                break;
            case KindValue.INSTR_LR:
                {
                    // Same type rules as == without strings and bools: the second value is
                    // compared with the top, so 3 5 < is true and 3 5.5 < compares as floats. The
                    // >=, <= and > cases below follow the same pattern.
                    KindValue kind1 = s.headKind();
                    KindValue kind2 = s.sndKind();
                    if (kind1 == KindValue.Integer && kind2 == KindValue.Integer)
                    {
                        int i1 = s.PopInteger();
                        int i2 = s.PopInteger();
                        s.PushBool((i2 < i1));
                    }
                    else if ((kind1 == KindValue.Integer || kind1 == KindValue.Float)
                             && (kind2 == KindValue.Integer || kind2 == KindValue.Float))
                    {
                        float f1 = s.PopFloat();
                        float f2 = s.PopFloat();
                        s.PushBool((f2 < f1));

                    }
                    else
                        LogError("bad types for <");

                    break;
                }
            case KindValue.INSTR_GR_EQ:
                {
                    KindValue kind1 = s.headKind();
                    KindValue kind2 = s.sndKind();
                    if (kind1 == KindValue.Integer && kind2 == KindValue.Integer)
                    {
                        int i1 = s.PopInteger();
                        int i2 = s.PopInteger();
                        s.PushBool((i2 >= i1));
                    }
                    else if ((kind1 == KindValue.Integer || kind1 == KindValue.Float)
                             && (kind2 == KindValue.Integer || kind2 == KindValue.Float))
                    {
                        float f1 = s.PopFloat();
                        float f2 = s.PopFloat();
                        s.PushBool((f2 >= f1));

                    }
                    else
                        LogError("bad types for >=");
                    break;
                }
            case KindValue.INSTR_LR_EQ:
                {
                    KindValue kind1 = s.headKind();
                    KindValue kind2 = s.sndKind();
                    if (kind1 == KindValue.Integer && kind2 == KindValue.Integer)
                    {
                        int i1 = s.PopInteger();
                        int i2 = s.PopInteger();
                        s.PushBool((i2 <= i1));
                    }
                    else if ((kind1 == KindValue.Integer || kind1 == KindValue.Float)
                             && (kind2 == KindValue.Integer || kind2 == KindValue.Float))
                    {
                        float f1 = s.PopFloat();
                        float f2 = s.PopFloat();
                        s.PushBool((f2 <= f1));

                    }
                    else
                        LogError("bad types for <=");
                    break;
                }
            case KindValue.INSTR_GR:
                {
                    KindValue kind1 = s.headKind();
                    KindValue kind2 = s.sndKind();
                    if (kind1 == KindValue.Integer && kind2 == KindValue.Integer)
                    {
                        int i1 = s.PopInteger();
                        int i2 = s.PopInteger();
                        s.PushBool((i2 > i1));
                    }
                    else if ((kind1 == KindValue.Integer || kind1 == KindValue.Float)
                             && (kind2 == KindValue.Integer || kind2 == KindValue.Float))
                    {
                        float f1 = s.PopFloat();
                        float f2 = s.PopFloat();
                        s.PushBool((f2 > f1));

                    }
                    else
                        LogError("bad types for >");
                    break;
                }
            case KindValue.INSTR_SWAP:
                {
                    s.swap();
                    break;
                }
            case KindValue.INSTR_DUP:
                s.dup();
                break;
            case KindValue.INSTR_OVER:
                s.over();
                break;
            case KindValue.INSTR_ADD:
                {
                    // Two Integers give an Integer, and any Float makes the result Float, so 2 1.5
                    // + gives 3.5; other pairs go to the vector branch below.
                    KindValue kind1 = s.headKind();
                    KindValue kind2 = s.sndKind();
                    if (kind1 == KindValue.Integer && kind2 == KindValue.Integer)
                    {
                        int i1 = s.PopInteger();
                        int i2 = s.PopInteger();
                        s.PushInteger(i2 + i1);
                    }
                    else if ((kind1 == KindValue.Integer || kind1 == KindValue.Float)
                             && (kind2 == KindValue.Integer || kind2 == KindValue.Float))
                    {
                        float f1 = s.PopFloat();
                        float f2 = s.PopFloat();
                        s.PushFloat(f2 + f1);

                    }
                    else
                    {
                        // Both operands are popped to inspect their kinds; only same-size vector
                        // pairs add, so a Vector2 and a Vector3 do not mix.
                        Value a1 = s.Pop();
                        Value a2 = s.Pop();
                        if (a2.kind == KindValue.K_Vector2 && a1.kind == KindValue.K_Vector2)
                        {
                            Vector2 v1 = a1.v2;
                            Vector2 v2 = a2.v2;
                            s.Push(new Value(v2 + v1));
                        }
                        else if (a2.kind == KindValue.K_Vector3 && a1.kind == KindValue.K_Vector3)
                        {
                            Vector3 v1 = a1.v3;
                            Vector3 v2 = a2.v3;
                            s.Push(new Value(v2 + v1));
                        }
                        else
                        {
                            // Pushes both operands back in their original order before pausing, so
                            // the stack is as it was before the instruction.
                            s.Push(a2);
                            s.Push(a1);
                            LogError("bad types for +");
                        }
                    }
                    break;
                }
            case KindValue.INSTR_SUB:
                {
                    KindValue kind1 = s.headKind();
                    KindValue kind2 = s.sndKind();
                    if (kind1 == KindValue.Integer && kind2 == KindValue.Integer)
                    {
                        int i1 = s.PopInteger();
                        int i2 = s.PopInteger();
                        s.PushInteger(i2 - i1);
                    }
                    else if ((kind1 == KindValue.Integer || kind1 == KindValue.Float)
                             && (kind2 == KindValue.Integer || kind2 == KindValue.Float))
                    {
                        float f1 = s.PopFloat();
                        float f2 = s.PopFloat();
                        s.PushFloat(f2 - f1);

                    }
                    else
                    {
                        Value a1 = s.Pop();
                        Value a2 = s.Pop();
                        if (a2.kind == KindValue.K_Vector2 && a1.kind == KindValue.K_Vector2)
                        {
                            Vector2 v1 = a1.v2;
                            Vector2 v2 = a2.v2;
                            s.Push(new Value(v2 - v1));
                        }
                        else if (a2.kind == KindValue.K_Vector3 && a1.kind == KindValue.K_Vector3)
                        {
                            Vector3 v1 = a1.v3;
                            Vector3 v2 = a2.v3;
                            s.Push(new Value(v2 - v1));
                        }
                        else
                        {
                            s.Push(a2);
                            s.Push(a1);
                            LogError("bad types for -");
                        }

                    }
                    break;
                }
            case KindValue.INSTR_DIV:
                {
                    KindValue kind1 = s.headKind();
                    KindValue kind2 = s.sndKind();
                    // Two Integers use integer division, truncating toward zero: 7 2 / gives 3,
                    // while 7 2.0 / gives 3.5. An Integer zero divisor throws
                    // DivideByZeroException; float division by zero gives infinity.
                    if (kind1 == KindValue.Integer && kind2 == KindValue.Integer)
                    {
                        int i1 = s.PopInteger();
                        int i2 = s.PopInteger();
                        s.PushInteger(i2 / i1);
                    }
                    else if ((kind1 == KindValue.Integer || kind1 == KindValue.Float)
                             && (kind2 == KindValue.Integer || kind2 == KindValue.Float))
                    {
                        float f1 = s.PopFloat();
                        float f2 = s.PopFloat();
                        s.PushFloat(f2 / f1);

                    }
                    else
                        LogError("bad types for /");
                    break;
                }
            case KindValue.INSTR_TIMES:
                {
                    KindValue kind1 = s.headKind();
                    KindValue kind2 = s.sndKind();
                    if (kind1 == KindValue.Integer && kind2 == KindValue.Integer)
                    {
                        int i1 = s.PopInteger();
                        int i2 = s.PopInteger();
                        s.PushInteger(i2 * i1);
                    }
                    else if ((kind1 == KindValue.Integer || kind1 == KindValue.Float)
                             && (kind2 == KindValue.Integer || kind2 == KindValue.Float))
                    {
                        float f1 = s.PopFloat();
                        float f2 = s.PopFloat();
                        s.PushFloat(f2 * f1);

                    }
                    else
                    {
                        // Scalar times vector in either order: kind1 and kind2 are the kinds of a1
                        // (top) and a2, so 2 v * and v 2 * both scale v. Two vectors pause, with
                        // the operands pushed back.
                        Value a1 = s.Pop();
                        Value a2 = s.Pop();
                        if (a2.kind == KindValue.K_Vector2
                            && (kind1 == KindValue.Integer || kind1 == KindValue.Float))
                        {
                            float f = a1.f;
                            Vector2 p = a2.v2;
                            s.Push(new Value(p * f));
                        }
                        else if (a1.kind == KindValue.K_Vector2
                                 && (kind2 == KindValue.Integer || kind2 == KindValue.Float))
                        {
                            float f = a2.f;
                            Vector2 p = a1.v2;
                            s.Push(new Value(p * f));
                        }
                        else if (a2.kind == KindValue.K_Vector3
                                 && (kind1 == KindValue.Integer || kind1 == KindValue.Float))
                        {
                            float f = a1.f;
                            Vector3 p = a2.v3;
                            s.Push(new Value(p * f));
                        }
                        else if (a1.kind == KindValue.K_Vector3
                                 && (kind2 == KindValue.Integer || kind2 == KindValue.Float))
                        {
                            float f = a2.f;
                            Vector3 p = a1.v3;
                            s.Push(new Value(p * f));
                        }
                        else
                        {
                            s.Push(a2);
                            s.Push(a1);
                            LogError("bad types for *");
                        }
                    }
                    break;
                }
            case KindValue.Word:
                // A Word cell pushes its text, which is how literal words and unknown names behave
                // when run.
                s.PushString(thismemory[index].w);
                break;
            case KindValue.K_Vector3:
                // Vector cells are pushed as the whole Value, keeping their kind.
                s.Push(thismemory[index]);
                break;
            case KindValue.K_GameObject:
                s.PushGameObject(thismemory[index].u);
                break;
            case KindValue.K_object:
                s.PushObject(thismemory[index].ob);
                break;
            case KindValue.K_Vector2:
                s.Push(thismemory[index]);
                break;
            case KindValue.Integer:
                s.PushInteger(thismemory[index].i);
                break;
            case KindValue.Float:
                s.PushFloat(thismemory[index].f);
                break;
            case KindValue.Bool:
                s.PushBool(thismemory[index].b);
                break;
            case KindValue.Primitive:
                {
                    // code_ptr already points past this cell, so that is the address INSTR_RETURN
                    // will pop to resume the caller.
                    RPush(code_ptr);
                    code_ptr = thismemory[index].p.addr;
                    break;
                }
            case KindValue.PluginPrimitive:
                {
                    // Decodes slot * 1000 + function index as built by the string constructor of
                    // Value: 2017 runs function 17 of plugins[2].
                    int packed = thismemory[index].plugin;

                    plugins[packed / 1000].ApplyFunction(packed % 1000, this);
                    break;
                }
            default:
                LogError("Cannot execute " + s);
                break;
        }
    }

    /// <summary>
    /// Handles one word from the outer interpreter. Outside compile mode it just runs it. In
    /// compile mode it appends the cell to memory, except that COMPILE_OFF ends compile mode and a
    /// Primitive flagged immediate is called right away.
    /// </summary>
    void executeParsed(Value[] thismemory, int index)
    {
        if (!compile)
        {
            execute(thismemory, index);
            return;
        }
        switch (thismemory[index].kind)
        {
            case KindValue.COMPILE_OFF:
                compile = false;
                break;
            case KindValue.Primitive:
                {
                    Primitive word = thismemory[index].p;
                    // An ordinary word is compiled as a call: the Primitive Value itself is
                    // stored, and execute later turns it into a jump with a return address.
                    if (!word.compile)
                    {
                        testMemorySize();
                        memory[memoryCount++] = thismemory[index];
                    }
                    else
                    {
                        // code_ptr is 1 here, the BRANCH cell of the outer loop, so the immediate
                        // word's INSTR_RETURN resumes the outer interpreter.
                        RPush(code_ptr);
                        code_ptr = thismemory[index].p.addr;
                    }
                    break;
                }
            default:
                testMemorySize();
                // Literals, words and opcodes, COMPILE_ON included, are stored as they are;
                // opcodes run only when the compiled code is later executed.
                memory[memoryCount++] = thismemory[index];
                break;
        }
    }
    /// <summary>
    /// One step of the outer interpreter: reads the next source word, parses it and passes it to
    /// executeParsed.
    /// </summary>
    void interprete()
    {
        string w = nextword();
        if (w == null)
        {
            // End of source: moving code_ptr past memoryCount makes the forthVM loop condition
            // false once this instruction returns, so the VM ends.
            code_ptr = memoryCount + 1;
            return;
        }
        // Names are resolved against the dictionary at read time, so a compiled cell keeps the
        // address it got then even if the name is declared again later.
        Value[] parsed = new Value[] { new Value(this, w) };
        executeParsed(parsed, 0);
    }

    /// <summary>
    /// The callable part of a dictionary entry: its first code cell and its immediate flag. It is a
    /// struct, so every Value holding one has its own copy.
    /// </summary>
    public struct Primitive
    {
        /// <summary>
        /// When true, the word runs during compilation instead of being compiled; set by IMMEDIATE
        /// and read by is-immediate?.
        /// </summary>
        public bool compile;
        /// <summary>
        /// First cell of the word's code; -1 is the not-found result of byname.
        /// </summary>
        public int addr;
        public Primitive(int addr, bool compile)
        {
            this.addr = addr;
            this.compile = compile;
        }
    }

    /// <summary>
    /// The word dictionary as a singly linked list, newest first, with its head in a static field,
    /// so it is shared by all Forth instances and outlives a new Awake.
    /// </summary>
    public class PrimitiveLinkedList
    {
        static PrimitiveLinkedList last;
        /// <summary>
        /// Entry declared just before this one; null for the oldest.
        /// </summary>
        PrimitiveLinkedList dad;

        public string name;
        public Primitive p;
        /// <summary>
        /// Constructing an entry registers it as the new head, so it shadows any older entry of the
        /// same name.
        /// </summary>
        public PrimitiveLinkedList(string name, int addr, bool compile)
        {
            this.p = new Primitive(addr, compile);
            this.name = name;
            this.dad = last;
            last = this;
        }

        /// <summary>
        /// The newest match wins; an unknown name gives addr -1 with the flag false, which callers
        /// test in place of null.
        /// </summary>
        static public Primitive byname(string s)
        {
            for (PrimitiveLinkedList node = last; node != null; node = node.dad)
                if (node.name == s)
                {
                    return node.p;
                }

            return new Primitive(-1, false);

        }

        /// <summary>
        /// Marks the most recent entry immediate by changing the list node's own Primitive, so
        /// later byname lookups see the flag but Values that already copied the entry do not.
        /// </summary>
        static public void last_immediate()
        {
            last.p.compile = true;
        }

        /// <summary>
        /// Walks from the newest entry and returns the first name whose start address is at or
        /// below addr. With entries declared in address order at 10, 50 and 90, addr 60 gives the
        /// entry at 50; an addr below every entry gives null.
        /// </summary>
        static public string funName(int addr)
        {
            for (PrimitiveLinkedList node = last; node != null; node = node.dad)
            {
                if (node.p.addr <= addr)
                    return node.name;
            }
            return null;
        }
    }

    /// <summary>
    /// Kinds before OPCODE tag data cells and kinds after it tag instructions; is_opcode depends on
    /// this order, so new data kinds belong before OPCODE and new instruction kinds after it.
    /// </summary>
    public enum KindValue
    {
        Word,
        Integer,
        Float,
        Bool,
        Primitive,
        K_GameObject,
        K_object,
        K_Vector3,
        K_Vector2,
        PluginPrimitive,
        /// <summary>
        /// Boundary marker: is_opcode tests kind &gt; OPCODE, so OPCODE itself counts as data.
        /// </summary>
        OPCODE,
        INSTR_ADD,
        INSTR_SUB,
        INSTR_TIMES,
        INSTR_DIV,
        INSTR_SWAP,
        INSTR_DUP,
        INSTR_OVER,
        INSTR_GR,
        INSTR_LR,
        INSTR_GR_EQ,
        INSTR_LR_EQ,
        INSTR_SET,
        INSTR_GET,
        INSTR_POP_FROM_RSTACK,
        INSTR_PUSH_TO_RSTACK,
        INSTR_CODE_PTR_SET,
        INSTR_CODE_PTR_GET,
        INSTR_HERE,
        COMPILE_ON,
        COMPILE_OFF,
        INSTR_MEMORY_ADD,
        INSTR_MOD,
        INSTR_EQ,
        INSTR_AND,
        INSTR_OR,
        INSTR_NOT,
        INSTR_NEG,
        INSTR_ROT,
        INSTR_DROP,
        INSTR_INTERPRET,
        INSTR_IMMEDIATE,
        INSTR_BRANCH,
        INSTR_BRANCHIF,
        INSTR_BYNAME,
        INSTR_NEXTWORD,
        INSTR_DECLARE,
        INSTR_CAST_VECTOR3,
        INSTR_MAKE_VECTOR3,
        INSTR_CAST_VECTOR2,
        INSTR_MAKE_VECTOR2,
        INSTR_ADDR,
        INSTR_WAIT,
        INSTR_DEBUG_BREAK,
        INSTR_CONCAT,
        INSTR_IS_INT,
        INSTR_TO_INT,
        INSTR_UNITY_FINDBYNAME,
        INSTR_UNITY_GETCOMPONENT,
        INSTR_UNITY_INSTANTIATE,
        INSTR_INTRO_GETVAL,
        INSTR_INTRO_SETVAL,
        INSTR_INTRO_CALL,
        INSTR_END_INTERRUPTION,
        INSTR_RETURN,
        INSTR_IS_IMMEDIATE,
        NB_KIND
    };
    /// <summary>
    /// A tagged cell used both on the data stack and in memory: kind says how to read arg, which
    /// boxes the int, float, bool, string, vector, Primitive, packed plugin code or object. The
    /// typed accessors check kind and pause through LogError on a mismatch, and the setters also
    /// switch kind.
    /// </summary>
    public struct Value
    {
        public KindValue kind;
        private object arg;
        /// <summary>
        /// Parses one source word, and the order of tests decides the kind: int, float in invariant
        /// culture, true and false, the fixed opcode names, a plugin name, the dictionary, then a
        /// plain word. So 12 is an Integer, 1.5 and 1e3 are Floats, + is always the add opcode even
        /// if the dictionary holds a +, and an unknown name becomes a Word after a warning.
        /// </summary>
        public Value(Forth vm, string n)
        {
            arg = null;
            int i = 0;
            float f = 0;
            if (Int32.TryParse(n, out i))
            {
                arg = i;
                kind = KindValue.Integer;
            }
            else if (float.TryParse(n, System.Globalization.NumberStyles.Float,
                System.Globalization.CultureInfo.InvariantCulture, out f))
            {
                arg = f;
                kind = KindValue.Float;
            }
            else if (n == "true")
            {
                arg = true;
                kind = KindValue.Bool;
            }
            else if (n == "false")
            {
                arg = false;
                kind = KindValue.Bool;
            }
            else if (n == "+")
            {
                this.kind = KindValue.INSTR_ADD;
            }
            else if (n == "*")
            {
                this.kind = KindValue.INSTR_TIMES;
            }
            else if (n == "-")
            {
                this.kind = KindValue.INSTR_SUB;
            }
            else if (n == "/")
            {
                this.kind = KindValue.INSTR_DIV;
            }
            else if (n == "SWAP")
            {
                this.kind = KindValue.INSTR_SWAP;
            }
            else if (n == "DUP")
            {
                this.kind = KindValue.INSTR_DUP;
            }
            else if (n == "OVER")
            {
                this.kind = KindValue.INSTR_OVER;
            }
            else if (n == ">")
            {
                this.kind = KindValue.INSTR_GR;
            }
            else if (n == "!")
            {
                this.kind = KindValue.INSTR_SET;
            }
            else if (n == "@")
            {
                this.kind = KindValue.INSTR_GET;
            }
            else if (n == "R>")
            {
                this.kind = KindValue.INSTR_POP_FROM_RSTACK;
            }
            else if (n == ">R")
            {
                this.kind = KindValue.INSTR_PUSH_TO_RSTACK;
            }
            else if (n == "CODE_PTR")
            {
                this.kind = KindValue.INSTR_CODE_PTR_GET;
            }
            else if (n == "CODE_PTR!")
            {
                this.kind = KindValue.INSTR_CODE_PTR_SET;
            }
            else if (n == "HERE")
            {
                this.kind = KindValue.INSTR_HERE;
            }
            else if (n == "COMPILE_ON")
            {
                this.kind = KindValue.COMPILE_ON;
            }
            else if (n == "COMPILE_OFF")
            {
                this.kind = KindValue.COMPILE_OFF;
            }
            else if (n == ",")
            {
                this.kind = KindValue.INSTR_MEMORY_ADD;
            }
            else if (n == "MOD")
            {
                this.kind = KindValue.INSTR_MOD;
            }
            else if (n == "==")
            {
                this.kind = KindValue.INSTR_EQ;
            }
            else if (n == "AND")
            {
                this.kind = KindValue.INSTR_AND;
            }
            else if (n == "OR")
            {
                this.kind = KindValue.INSTR_OR;
            }
            else if (n == "NOT")
            {
                this.kind = KindValue.INSTR_NOT;
            }
            else if (n == "NEG")
            {
                this.kind = KindValue.INSTR_NEG;
            }
            else if (n == "ROT")
            {
                this.kind = KindValue.INSTR_ROT;
            }
            else if (n == "DROP")
            {
                this.kind = KindValue.INSTR_DROP;
            }
            else if (n == "INTERPRET")
            {
                this.kind = KindValue.INSTR_INTERPRET;
            }
            else if (n == "IMMEDIATE")
            {
                this.kind = KindValue.INSTR_IMMEDIATE;
            }
            else if (n == "BRANCH")
            {
                this.kind = KindValue.INSTR_BRANCH;
            }
            else if (n == "BRANCHIF")
            {
                this.kind = KindValue.INSTR_BRANCHIF;
            }
            else if (n == "BYNAME")
            {
                this.kind = KindValue.INSTR_BYNAME;
            }
            else if (n == "NEXTWORD")
            {
                this.kind = KindValue.INSTR_NEXTWORD;
            }
            else if (n == "DECLARE")
            {
                this.kind = KindValue.INSTR_DECLARE;
            }
            else if (n == "(vector3)")
            {
                this.kind = KindValue.INSTR_CAST_VECTOR3;
            }
            else if (n == "create_vector3")
            {
                this.kind = KindValue.INSTR_MAKE_VECTOR3;
            }
            else if (n == "(vector2)")
            {
                this.kind = KindValue.INSTR_CAST_VECTOR2;
            }
            else if (n == "create_vector2")
            {
                this.kind = KindValue.INSTR_MAKE_VECTOR2;
            }
            else if (n == "DEBUG_BREAK")
            {
                this.kind = KindValue.INSTR_DEBUG_BREAK;
            }
            else if (n == "CONCAT")
            {
                this.kind = KindValue.INSTR_CONCAT;
            }
            else if (n == "is-int?")
            {
                this.kind = KindValue.INSTR_IS_INT;
            }
            else if (n == "to-int")
            {
                this.kind = KindValue.INSTR_TO_INT;
            }
            else if (n == "ADDR")
            {
                this.kind = KindValue.INSTR_ADDR;
            }
            else if (n == "WAIT")
            {
                this.kind = KindValue.INSTR_WAIT;
            }
            else if (n == "§byName")
            {
                this.kind = KindValue.INSTR_UNITY_FINDBYNAME;
            }
            else if (n == "§getComponent")
            {
                this.kind = KindValue.INSTR_UNITY_GETCOMPONENT;
            }
            else if (n == "§instantiate")
            {
                this.kind = KindValue.INSTR_UNITY_INSTANTIATE;
            }
            else if (n == "INSTR_INTRO_GETVAL")
            {
                this.kind = KindValue.INSTR_INTRO_GETVAL;
            }
            else if (n == "INSTR_INTRO_SETVAL")
            {
                this.kind = KindValue.INSTR_INTRO_SETVAL;
            }
            else if (n == "INSTR_INTRO_CALL")
            {
                this.kind = KindValue.INSTR_INTRO_CALL;
            }
            else if (n == "INSTR_END_INTERRUPTION")
            {
                this.kind = KindValue.INSTR_END_INTERRUPTION;
            }
            else if (n == "<")
            {
                this.kind = KindValue.INSTR_LR;
            }
            else if (n == ">=")
            {
                this.kind = KindValue.INSTR_GR_EQ;
            }
            else if (n == "<=")
            {
                this.kind = KindValue.INSTR_LR_EQ;
            }
            else if (n == "INSTR_RETURN")
            {
                this.kind = KindValue.INSTR_RETURN;
            }
            else if (n == "is-immediate?")
            {
                this.kind = KindValue.INSTR_IS_IMMEDIATE;
            }
            else
            {
                // Splitting on the character ':' turns ns::fn into three parts with an empty
                // middle, so parts[0] is the plugin namespace and parts[2] the function name;
                // a:b:c splits the same way.
                string[] parts = n.Split("::".ToCharArray());
                if (parts.Length == 3)
                {
                    int pluginSlot = 0;
                    // pluginSlot counts every plugin in the list, not just those whose namespace
                    // matches, so pluginSlot is the plugin's position in vm.plugins, which is the
                    // slot execute indexes with packed / 1000.
                    foreach (ForthPlugin p in vm.plugins)
                    {
                        if (p.GetNamespace() == parts[0])
                        {

                            int index = p.ResolveFunction(parts[2]);
                            if (index != -1)
                            {
                                // The plugin setter below switches kind to PluginPrimitive, so
                                // that is the kind the Value ends with. Example: function 17 of
                                // the plugin at slot 2 stores 2017; decoding in execute relies on
                                // the index staying below 1000.
                                this.kind = KindValue.Word;
                                plugin = pluginSlot * 1000 + index;

                                return;
                            }
                        }
                        pluginSlot++;
                    }
                }
                // Also reached by a plugin-style name that no plugin resolves, so such a name can
                // still match a dictionary word.
                Primitive word = PrimitiveLinkedList.byname(n);
                if (word.addr != -1)
                {
                    arg = word;
                    this.kind = KindValue.Primitive;
                }
                else
                {
                    // A leading quote marks a literal word: 'hello becomes the Word hello with no
                    // warning.
                    if (n != string.Empty && n[0] == '\'')
                    {
                        n = n.Substring(1);
                    }
                    else
                    {
                        // An unknown name is kept as a Word as well, so it pushes its text when
                        // run; the warning lists every character code, which shows characters that
                        // print as nothing.
                        string charCodes = string.Empty;
                        foreach (char c in n.ToCharArray())
                        {
                            charCodes += ", " + (int)c;
                        }
                        LogWarn("Fonction --" + n + "-- inconue (" + charCodes + ")");
                    }

                    arg = n;
                    this.kind = KindValue.Word;
                }
            }
        }
        /// <summary>
        /// addr -1, the not-found marker of byname, pauses the VM, but the entry is still stored.
        /// </summary>
        public Value(Primitive p)
        {
            if (p.addr == -1)
                Forth.LogError("P is null");
            arg = p;
            kind = KindValue.Primitive;
        }
        public Value(UnityEngine.Vector2 vect)
        {
            arg = vect;
            kind = KindValue.K_Vector2;
        }
        public Value(UnityEngine.Vector3 vect)
        {
            arg = vect;
            kind = KindValue.K_Vector3;
        }
        /// <summary>
        /// Like the other typed accessors, the getter pauses through LogError on a kind mismatch
        /// and then still casts arg; the setter stores the value and makes the cell Integer.
        /// </summary>
        public int i
        {
            get
            {
                if (this.kind != KindValue.Integer)
                {
                    Forth.LogError("int expected, got " + this.ToString());
                }
                return (int)arg;
            }
            set
            {
                arg = value;
                this.kind = KindValue.Integer;
            }
        }
        /// <summary>
        /// Holds plugin slot * 1000 + function index, as decoded in execute.
        /// </summary>
        public int plugin
        {
            get
            {
                if (this.kind != KindValue.PluginPrimitive)
                {
                    Forth.LogError("PluginPrimitive expected, got " + this.ToString());
                }
                return (int)arg;
            }
            set
            {
                arg = value;
                this.kind = KindValue.PluginPrimitive;
            }
        }
        public Primitive p
        {
            get
            {
                if (this.kind != KindValue.Primitive)
                {
                    Forth.LogError("primitive expected, got " + this.ToString());
                }
                return (Primitive)arg;
            }
            set
            {
                arg = value;
                this.kind = KindValue.Primitive;
            }
        }
        /// <summary>
        /// Widens freely: a Float or Integer is copied to every component, so Integer 2 reads as
        /// (2,2,2), and a Vector2 gains z = 0 through Unity's implicit conversion. Other kinds
        /// pause and read as zero.
        /// </summary>
        public Vector3 v3
        {
            get
            {
                if (this.kind == KindValue.Float)
                    return (float)arg * Vector3.one;
                else if (this.kind == KindValue.Integer)
                    return (int)arg * Vector3.one;
                else if (this.kind == KindValue.K_Vector3)
                    return (UnityEngine.Vector3)arg;
                else if (this.kind == KindValue.K_Vector2)
                    return (UnityEngine.Vector2)arg;
                Forth.LogError("vector3 expected, got " + this.ToString());
                return Vector3.zero;
            }
        }
        /// <summary>
        /// Same rules for two components; a Vector3 loses its z.
        /// </summary>
        public Vector2 v2
        {
            get
            {
                if (this.kind == KindValue.Float)
                    return (float)arg * Vector2.one;
                else if (this.kind == KindValue.Integer)
                    return (int)arg * Vector2.one;
                else if (this.kind == KindValue.K_Vector3)
                    return (UnityEngine.Vector3)arg;
                else if (this.kind == KindValue.K_Vector2)
                    return (UnityEngine.Vector2)arg;
                Forth.LogError("vector2 expected, got " + this.ToString());
                return Vector2.zero;
            }
        }

        /// <summary>
        /// Tagged K_GameObject but holds any UnityEngine.Object, such as a component returned by
        /// §getComponent.
        /// </summary>
        public UnityEngine.Object u
        {
            get
            {
                if (this.kind != KindValue.K_GameObject)
                    Forth.LogError("UnityEngine.Object expected, got " + this.ToString());
                return (UnityEngine.Object)arg;
            }
            set
            {
                this.kind = KindValue.K_GameObject;
                arg = value;
            }
        }

        /// <summary>
        /// The setter picks the kind from the runtime type in a fixed order; null and unlisted
        /// types such as double become K_object, so a double returned through reflection cannot be
        /// read as a Float.
        /// </summary>
        public object ob
        {
            get { return arg; }
            set
            {
                arg = value;
                if (value is bool)
                    kind = KindValue.Bool;
                else if (value is int)
                    kind = KindValue.Integer;
                else if (value is float)
                    kind = KindValue.Float;
                else if (value is string)
                    kind = KindValue.Word;
                else if (value is Vector3)
                    kind = KindValue.K_Vector3;
                else if (value is Vector2)
                    kind = KindValue.K_Vector2;
                else if (value is UnityEngine.Object)
                {
                    kind = KindValue.K_GameObject;
                }
                else
                    kind = KindValue.K_object;
            }
        }

        public bool b
        {
            get
            {
                if (this.kind != KindValue.Bool)
                    Forth.LogError("bool expected, got " + this.ToString());
                return (bool)arg;
            }
            set
            {
                arg = value;
                this.kind = KindValue.Bool;
            }
        }
        public string w
        {
            get
            {
                if (this.kind != KindValue.Word)
                    Forth.LogError("word expected, got " + this.ToString());
                return (string)arg;
            }
            set
            {
                arg = value;
                this.kind = KindValue.Word;
            }
        }
        /// <summary>
        /// An Integer cell reads as float too, so float reads work on Integer cells; writing always
        /// makes the cell Float.
        /// </summary>
        public float f
        {
            get
            {
                if (this.kind == KindValue.Float)
                    return (float)arg;
                else if (this.kind == KindValue.Integer)
                    return (int)arg;
                Forth.LogError("float expected, got " + this.ToString());
                return 0;
            }
            set
            {
                this.kind = KindValue.Float;
                arg = value;
            }
        }
        /// <summary>
        /// True for every kind declared after OPCODE in KindValue.
        /// </summary>
        public bool is_opcode
        {
            get { return this.kind > KindValue.OPCODE; }
        }
        /// <summary>
        /// Text for logs and error messages; most instructions print their source name, and kinds
        /// with no case here, such as K_object, print ???.
        /// </summary>
        public override string ToString()
        {
            switch (this.kind)
            {
                case KindValue.Bool:
                    return this.b ? "true" : "false";
                case KindValue.Integer:
                    return "int:" + this.i;
                case KindValue.Float:
                    return "float:" + this.f;
                case KindValue.PluginPrimitive:
                    return "plugin:" + (int)this.arg;
                case KindValue.Primitive:
                    return "function:" + Forth.PrimitiveLinkedList.funName(this.p.addr);
                case KindValue.Word:
                    return "word:" + this.w;
                case KindValue.INSTR_ADD:
                    return "+";
                case KindValue.INSTR_TIMES:
                    return "*";
                case KindValue.INSTR_SUB:
                    return "-";
                case KindValue.INSTR_DIV:
                    return "/";
                case KindValue.INSTR_SWAP:
                    return "SWAP";
                case KindValue.INSTR_DUP:
                    return "DUP";
                case KindValue.INSTR_OVER:
                    return "OVER";
                case KindValue.INSTR_GR:
                    return ">";
                case KindValue.INSTR_LR:
                    return "<";
                case KindValue.INSTR_GR_EQ:
                    return ">=";
                case KindValue.INSTR_LR_EQ:
                    return "<=";
                case KindValue.INSTR_SET:
                    return "!";
                case KindValue.INSTR_GET:
                    return "@";
                case KindValue.INSTR_POP_FROM_RSTACK:
                    return "R>";
                case KindValue.INSTR_PUSH_TO_RSTACK:
                    return ">R";
                case KindValue.INSTR_CODE_PTR_SET:
                    return "CODE_PTR!";
                case KindValue.INSTR_CODE_PTR_GET:
                    return "CODE_PTR";
                case KindValue.INSTR_HERE:
                    return "HERE";
                case KindValue.COMPILE_OFF:
                    return "COMPILE_OFF";
                case KindValue.COMPILE_ON:
                    return "COMPILE_ON";
                case KindValue.INSTR_MEMORY_ADD:
                    return ",";
                case KindValue.INSTR_MOD:
                    return "MOD";
                case KindValue.INSTR_EQ:
                    return "==";
                case KindValue.INSTR_AND:
                    return "AND";
                case KindValue.INSTR_OR:
                    return "OR";
                case KindValue.INSTR_NOT:
                    return "NOT";
                case KindValue.INSTR_NEG:
                    return "NEG";
                case KindValue.INSTR_ROT:
                    return "ROT";
                case KindValue.INSTR_DROP:
                    return "DROP";
                case KindValue.INSTR_INTERPRET:
                    return "INTERPRET";
                case KindValue.INSTR_IMMEDIATE:
                    return "IMMEDIATE";
                case KindValue.INSTR_BRANCH:
                    return "BRANCH";
                case KindValue.INSTR_BRANCHIF:
                    return "BRANCHIF";
                case KindValue.K_Vector3:
                    return "V3(" + this.v3.x + "," + this.v3.y + "," + this.v3.z + ")";
                case KindValue.K_Vector2:
                    return "V2(" + this.v2.x + "," + this.v2.y + ")";
                case KindValue.INSTR_BYNAME:
                    return "BYNAME";
                case KindValue.INSTR_NEXTWORD:
                    return "NEXTWORD";
                case KindValue.INSTR_DECLARE:
                    return "DECLARE";
                case KindValue.INSTR_DEBUG_BREAK:
                    return "DEBUG_BREAK";
                case KindValue.INSTR_CONCAT:
                    return "CONCAT";
                case KindValue.INSTR_IS_INT:
                    return "is-int?";
                case KindValue.INSTR_TO_INT:
                    return "to-int";
                case KindValue.INSTR_ADDR:
                    return "ADDR";
                case KindValue.INSTR_WAIT:
                    return "WAIT";
                case KindValue.INSTR_CAST_VECTOR3:
                    return "(vector3)";
                case KindValue.INSTR_MAKE_VECTOR3:
                    return "make vector 3";
                case KindValue.INSTR_CAST_VECTOR2:
                    return "(vector2)";
                case KindValue.INSTR_MAKE_VECTOR2:
                    return "make vector 2";
                case KindValue.INSTR_UNITY_FINDBYNAME:
                    return "§FindByName";
                case KindValue.INSTR_UNITY_GETCOMPONENT:
                    return "§getComponent";
                case KindValue.INSTR_UNITY_INSTANTIATE:
                    return "§instantiate";
                case KindValue.K_GameObject:
                    return "§" + (u == null ? "NULL" : u.name);
                case KindValue.INSTR_INTRO_GETVAL:
                    return "INSTR_INTRO_GETVAL";
                case KindValue.INSTR_INTRO_SETVAL:
                    return "INSTR_INTRO_SETVAL";
                case KindValue.INSTR_INTRO_CALL:
                    return "INSTR_INTRO_CALL";
                case KindValue.INSTR_END_INTERRUPTION:
                    return "INSTR_END_INTERRUPTION";
                case KindValue.INSTR_RETURN:
                    return "INSTR_RETURN";
                case KindValue.INSTR_IS_IMMEDIATE:
                    return "IS_IMMEDIATE?";
                default:
                    return "???";
            }
        }




    }
}
