/*
 * Wraps an upload as a command and routes it to one of three UploadItem overloads. The parameter
 * either carries explicit stage data or, through the log-only constructors, a random author, mode,
 * category and size. Execute builds an UploadItemParameter from the same fields in every branch;
 * only the trailing argument differs.
 */
using UnityEngine;

public class SteamworksRequestUploadItemCommand : SteamworksCommand
{
    public class CommandParameter
    {
        public string name;
        public string author;
        public SteamworksParameter.StageMode stageMode;
        public SteamworksParameter.StageCategory stageCategory;
        public ulong stageSize;

        public string description;
        public string log;

        public bool isUpdate;

        public uint num;

        public CommandParameter(string name, string author, SteamworksParameter.StageMode stageMode, SteamworksParameter.StageCategory stageCategory, ulong stageSize, string description, bool isUpdate = false)
        {
            this.name = name;
            this.author = author;
            this.stageMode = stageMode;
            this.stageCategory = stageCategory;
            this.stageSize = stageSize;
            this.description = description;
            // The explicit constructor sends an empty log, not null.
            this.log = string.Empty;
            this.isUpdate = isUpdate;
        }
        /// <summary>
        /// Fills fields at random. Author is one of the five listed entries. Mode and category are
        /// cast from 0, 1 or 2, because Random.Range excludes its integer upper bound, and
        /// stageSize is 1 to 10. isUpdate and num keep their defaults.
        /// </summary>
        public CommandParameter(string log)
        {
            this.log = log;
            description = log;
            name = "test2";

            string[] authors = { 
                "aaa",
                "bbb",
                "ccc",
                "ddd",
                "eee"
            };
            author = authors[UnityEngine.Random.Range(0,authors.Length)];

            stageMode = (SteamworksParameter.StageMode)UnityEngine.Random.Range(0, 3);
            stageCategory = (SteamworksParameter.StageCategory)UnityEngine.Random.Range(0, 3);
            stageSize = (ulong)UnityEngine.Random.Range(1, 11);
        }

        /// <summary>
        /// Same random fill plus a count; a nonzero n sends Execute to the counted overload.
        /// </summary>
        public CommandParameter(string log, uint n)
            :this(log)
        {
            num = n;
        }
    }

    

    private CommandParameter parameter;


    public SteamworksRequestUploadItemCommand(SteamworksManager commandManager, CommandParameter parameter)
        : base(commandManager)
    {
        this.parameter = parameter;
    }
    public override void Execute()
    {
        // isUpdate is checked first, so an update with num set still uses the first overload. For
        // example, ("log", 5) has isUpdate false and num 5, so the second branch runs with 5,
        // while ("log") reaches the last branch with false.
        if (parameter.isUpdate)
        {
            commandManager.UploadItem(new SteamworksManager.UploadItemParameter(
            parameter.name, parameter.author, parameter.stageMode, parameter.stageCategory, parameter.stageSize, parameter.description, parameter.log));
        }
        else if (parameter.num > 0)
        {
            commandManager.UploadItem(new SteamworksManager.UploadItemParameter(
            parameter.name, parameter.author, parameter.stageMode, parameter.stageCategory, parameter.stageSize, parameter.description, parameter.log), parameter.num);
        }
        else
        {
            commandManager.UploadItem(new SteamworksManager.UploadItemParameter(
            parameter.name, parameter.author, parameter.stageMode, parameter.stageCategory, parameter.stageSize, parameter.description, parameter.log),false);
        }
    }

   

}
