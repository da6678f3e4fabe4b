/*
 * Holds the job (features) master table read from a versioned binary file and answers job-tree
 * queries over it. Create reads one row per element index, consuming fields it does not keep so
 * later fields stay aligned. When the language is not Japanese, it overlays the localized name,
 * description and short name. Queries scan the loaded array linearly. Jobs link backward through
 * formerJobId, and the second-job and base-job walks follow those links while checking jobRank.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Avabel;
using UnityEngine;

/// <summary>
/// Shows id and name in the debugger's variable view.
/// </summary>
[DebuggerDisplay("Id = {id}, Name = {name}")]
public class FeaturesElement {
	public enum AttackType : byte {
		Physical = 0,
		Magical = 1,
	}

	public	int		id;
	public	int		jobGroupNo;
	public	string	name;
	public	string	shortname;
	public	string	descript;
	public	byte	weaponCategory;
	public	int		defAttackSkillNo;
	public	byte	formerJobId;
	public	byte	formerJobId2;
	public	float	hp_coefficient;
	public	float	sp_coefficient;
	public	int		jobRank;
	public	AttackType recommmendAttackType;

	/// <summary>
	/// These defaults stay in effect when the file version is below 7 and the values are not read.
	/// </summary>
	public int m_avatar_set_no = 1;
	public int f_avatar_set_no = 2;

}

public class FeaturesData : MasterData<FeaturesElement> {
	public FeaturesElement[] elements { get{ return base.elements; } }

	protected override void Create( FileDataInputStream dis, short version, int element_count ) {
		FeaturesElement[] rows = base.elements = new FeaturesElement[ element_count ];
		for( int index = 0 ; index < element_count ; ++index ){
			// Moves the stream to the index-th record before reading, so each row starts at its
			// own offset.
			dis.seekElementAt( index );
			FeaturesElement row = rows[ index ] = new FeaturesElement();
			// The id is stored as one byte, so ids range from 0 to 255.
			row.id					= dis.readByte();
			// Each read advances the stream, so two reads in a row into the same field consume two
			// strings and keep the second.
			row.name				= dis.readUtf8Len1();
			row.name				= dis.readUtf8Len1();
			// Reads with no target skip fields this class does not keep, keeping the stream
			// aligned for later fields.
			dis.readUtf8Len1();
			dis.readUtf8Len1();
			dis.readFloat();
			dis.readFloat();
			dis.readFloat();
			dis.readFloat();
			dis.readUtf8Len1();
			dis.readUtf8Len1();
			dis.readUtf8Len1();
			row.shortname			= dis.readUtf8Len1();
			row.shortname			= dis.readUtf8Len1();
			row.weaponCategory		= dis.readByte();
			row.defAttackSkillNo	= dis.readInt();
			row.formerJobId			= dis.readByte();
			dis.readInt();
			row.hp_coefficient			= dis.readFloat();
			row.sp_coefficient			= dis.readFloat();
			row.descript			= dis.readUtf8Len2();
			row.descript			= dis.readUtf8Len2();
			row.jobRank				= dis.readByte();
			row.formerJobId2		= dis.readByte();
			row.recommmendAttackType= (FeaturesElement.AttackType)dis.readByte();
			row.jobGroupNo			= dis.readInt();
			// Avatar set numbers are present only from version 7 on; older files keep the defaults
			// 1 and 2.
			if( 7 <= version ){
				row.m_avatar_set_no		= dis.readInt();
				row.f_avatar_set_no		= dis.readInt();
			}
			
			//多言語対応
			if (StringTable.languageType != LanguageType.Japanese)
			{
				string str;
				// Suffixes _1, _2 and _3 select name, description and short name; for example, id
				// 3 looks up Features3_1.
				if (StringTable.XlsDataDictionary.TryGetValue ("Features" + row.id + "_1", out str))
				{
					row.name = str;
				}
				if (StringTable.XlsDataDictionary.TryGetValue ("Features" + row.id + "_2", out str))
				{
					row.descript = str;
				}
				if (StringTable.XlsDataDictionary.TryGetValue ("Features" + row.id + "_3", out str))
				{
					row.shortname = str;
				}
			}
		}
	}

	public FeaturesElement FindByJobID( int id ) {
		FeaturesElement[] elements = base.elements;
		if( elements == null ){
			return null;
		}
		// id is matched against element ids, not used directly as an array index.
		var index = GetJobIndex( id );
		if( 0 <= index ){
			return elements[ index ];
		}
		return null;
	}
	
	public FeaturesElement FindByIndex( int index ) {
		FeaturesElement[] elements = base.elements;
		if( elements == null ){
			return null;
		}
		// Only negative indexes are filtered here, so callers must keep index below
		// GetElementCount().
		if( 0 <= index ){
			return elements[ index ];
		}
		return null;
	}
	
	public FeaturesElement[] FindElementsByFormer( int former_job_id ) {
		FeaturesElement[] elements = base.elements;
		if( elements == null ){
			return new FeaturesElement[ 0 ];
		}
		List<FeaturesElement> buffer = new List<FeaturesElement>();
		foreach( FeaturesElement element in elements ){
			if( element.formerJobId == former_job_id ){
				buffer.Add( element );
			}
		}
		return buffer.ToArray();
	}
	
	public int[] FindIdsByFormer( int former_job_id ) {
		FeaturesElement[] elements = base.elements;
		if( elements == null ){
			return new int[ 0 ];
		}
		List<int> buffer = new List<int>();
		foreach( FeaturesElement element in elements ){
			if( element.formerJobId == former_job_id ){
				buffer.Add( element.id );
			}
		}
		return buffer.ToArray();
	}

	public int GetJobIndex( int id ) {
		// Array.FindIndex returns -1 when no id matches, and FindByJobID treats that as not found.
		return Array.FindIndex( elements, (element) => {
			return element.id == id;
		});
	}

	public bool CheckJobTree(int id)
	{
		// Id 1 is reported as having no follow-on jobs without searching.
		if (id == 1) {
			return false;
		}
		
		FeaturesElement[] elements = base.elements;
		if (elements == null) {
			return false;
		}
		
		// True when any job lists id as its former job, meaning id has at least one successor.
		int index = Array.FindIndex(elements, (element) => element.formerJobId == id);
		
		return (index >= 0);
	}

	public string GetShortName( int id ) {
		var element = FindByJobID( id );
		return element == null ? string.Empty: element.shortname;
	}
	
	public string GetFullName( int id ) {
		var element = FindByJobID( id );
		return element == null ? string.Empty : element.name;
	}

	public int GetElementCount(){
		FeaturesElement[] elements = base.elements;
		return elements == null ? 0 : elements.Length;
	}

	//指定した職業のセカンドジョブを全取得
	public FeaturesElement[] GetSecondJobElements(int id )
	{
		var elements = base.elements;
		if( elements == null )
		{
			return new FeaturesElement[0];
		}

		List<FeaturesElement> buffer = new List<FeaturesElement>();
		
		var jobChain = FindByJobID(id);
		// Walks back through formerJobId until rank 1 or 0, giving the root of id's chain; for
		// example, rank 3 goes to 2, then to 1.
		while (jobChain.jobRank != 1 && jobChain.jobRank != 0)
		{
			var former_job_id = jobChain.formerJobId;
			jobChain = FindByJobID(former_job_id);
		}

		foreach( var element in elements )
		{
			// Ranks 0 and 100 are skipped. Every other job is walked back through rank-2 links and
			// kept when it reaches the same root as id.
			if (element.jobRank != 0 && element.jobRank != 100)
			{
				var work_job_chain = element;
				while (work_job_chain.jobRank == 2)
				{
					var former_job_id = work_job_chain.formerJobId;
					work_job_chain = FindByJobID(former_job_id);
				}
				if (work_job_chain.id == jobChain.id)
				{
					buffer.Add(element);
				}
			}
		}
		return buffer.ToArray();
	}

	public FeaturesElement GetBaseJob(int jobId) {

		var job = FindByJobID(jobId);

		// A rank-0 job is its own base; any other job follows formerJobId until it reaches rank 1.
		if( job.jobRank == 0 ){
			return job;
		}

		while (job.jobRank != 1) {
			var formerJobId = job.formerJobId;
			job = FindByJobID(formerJobId);
		}

		return job;
	}

	public FeaturesElement GetNovice(){
		var elements = base.elements;
		if( elements == null )
		{
			return null;
		}
		// Returns whatever row comes first in file order.
		return elements[0];
	}

	/// <summary>
	/// 先頭職業のジョブを返す
	/// 
	/// (初心者、先頭１次職、先頭２次職)
	/// </summary>
	/// <returns>The first job elements.</returns>
	/// <param name="include_novice">Include novice.</param>
	public FeaturesElement[] GetFirstJobElements( bool include_novice ){
		var elements = base.elements;
		if( elements == null ){
			return new FeaturesElement[0];
		}
		return Array.FindAll( elements, (element) => {
			// The novice is filtered out only when include_novice is false; the rank test then
			// keeps ranks 0 and 1.
			var result = include_novice || element.id != GameConstants.FEATURE_ID_NOVICE;
			return result && element.jobRank <= 1;
		});
	}

	//指定した職業のサードジョブを全取得
	public FeaturesElement[] GetThirdJobElements(int id )
	{
		var elements = base.elements;
		if( elements == null )
		{
			return new FeaturesElement[0];
		}
		
		List<FeaturesElement> buffer = new List<FeaturesElement>();

		var selectedJobElement = FindByJobID(id);
		
		foreach( var element in elements )
		{
			// Third jobs are matched by jobGroupNo rather than by walking formerJobId links.
			if( element.jobRank == 3 &&  element.jobGroupNo == selectedJobElement.jobGroupNo)
			{
				buffer.Add(element);
			}
		}
		
		return buffer.ToArray();
	}
}
