// A bot's play style: AgentAction.TRAIT of the first commit, under the name its callers use.
global using BotTrait = AgentAction.TRAIT;
